// Stand-in for the maker's math library: colours, paints and legends.
namespace Solribex.Mathematics.Model.Drawing;

public readonly record struct Color(byte A, byte R, byte G, byte B)
{
    public Color(byte r, byte g, byte b) : this(255, r, g, b)
    {
    }
}

public record Paint(float Espessura, Color Cor, bool Preenchido);

public abstract record LegendWithPaint(Color Cor, Paint Paint);

public record LegendaFixa(Color Cor, Paint Paint) : LegendWithPaint(Cor, Paint);
