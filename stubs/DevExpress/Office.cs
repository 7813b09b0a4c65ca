// Stand-in for the DevExpress document API (DevExpress.Office): the one unit JALTELIO.API.Doc uses.
namespace DevExpress.Office
{
    public enum DocumentUnit
    {
        Point
    }
}
