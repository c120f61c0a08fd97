// Stand-in for the maker's framework: the unit value that pages without input or result use.
namespace Solribex;

public readonly struct Void
{
    public static readonly Void Value = default;

    public override string ToString() => "()";
}
