/*
 * Declares XmlXf, an empty class with no members.
 */
namespace Docs.Excel
{
    class XmlXf
    {
    }
}
