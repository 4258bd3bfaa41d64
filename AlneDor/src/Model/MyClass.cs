/*
 * An empty class with no members.
 */
namespace AlneDor.Model
{
    public class MyClass
    {
    }
}
