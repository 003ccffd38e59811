using System.Xml.Serialization;

namespace VeltaRen
{
    /// <summary>
    /// The kind of value a criteria input holds, which decides how it is edited. The names in
    /// capitals come from an earlier version and stand for the same kinds.
    /// </summary>
    public enum CriteriaInputType
    {
        Date,
        Boolean,
        Numeric,
        Operator,
        ProjectField,
        CheckBox = Boolean,
        CRIT_INTEGER = Numeric,
        CRIT_OPERATOR = Operator
    }

    /// <summary>
    /// A named value that a criteria plug-in takes as a parameter. It is saved with the scorecard,
    /// so the value keeps its type through XML: a date text, bool, int, operator or field.
    /// </summary>
    [XmlInclude(typeof(CriteriaOperatorType))]
    [XmlInclude(typeof(CriteriaFieldType))]
    public class CriteriaInput
    {
        private string inputName;
        private CriteriaInputType inputType;
        private object inputValue;

        public CriteriaInput()
        {
        }

        public CriteriaInput(string inputName, CriteriaInputType inputType, object inputValue)
        {
            this.inputName = inputName;
            this.inputType = inputType;
            this.inputValue = inputValue;
        }

        public string InputName
        {
            get { return inputName; }
            set { inputName = value; }
        }

        public CriteriaInputType InputType
        {
            get { return inputType; }
            set { inputType = value; }
        }

        public object InputValue
        {
            get { return inputValue; }
            set { inputValue = value; }
        }
    }
}
