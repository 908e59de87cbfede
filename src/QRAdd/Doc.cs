/*
 * Declares an empty internal class with no members in this namespace.
 */
namespace QRAdd
{
    class Doc
    {
        
    }
}
