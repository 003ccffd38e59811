// Stand-in for the Office shared library (Microsoft.Office.Core), which is not on this machine:
// the shape types that the PowerPoint export names.
namespace Microsoft.Office.Core
{
    public enum MsoAutoShapeType { msoShapeRectangle = 1 }
}
