// Stand-in for the maker's validation helper.
namespace Solribex.Validation;

public static class Requires
{
    public static void NotNull(object value, string name)
    {
        if (value is null) throw new ArgumentNullException(name);
    }
}
