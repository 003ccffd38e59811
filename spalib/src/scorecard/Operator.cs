/*
 * Holds an operator's number and name as a plain mutable pair, set together by the constructor and
 * each readable and replaceable afterwards through its property, with no checks on either value.
 */
namespace spalib.scorecard
{
    public class Operator
    {
        public Operator(int operNum, string operName)
        {
            this.operNum = operNum;
            this.operName = operName;
        }
        private int operNum;
        public int OperNum
        {
            get
            {
                return operNum;
            }
            set
            {
                operNum = value;
            }
        }
        private string operName;
        public string OperName
        {
            get
            {
                return operName;
            }
            set
            {
                operName = value;
            }
        }
    }
}
