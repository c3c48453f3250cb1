/*
 * Declares an empty public class with no members.
 */
namespace BelviVo
{
    public class Test
    {
    }
}
