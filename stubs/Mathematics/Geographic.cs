// Stand-in for the maker's math library: positions and a work's contour.
using Solribex.Mathematics.Model.GeoMapping;

namespace Solribex.Mathematics.Model.Geographic;

public readonly record struct Position2D(double X, double Y);

/// <summary>A closed contour whose vertices are in radians.</summary>
public record Contorno(IReadOnlyList<Position2D> Vertices)
{
    public Polygon ToDegreePolygon() =>
        new(Vertices.Select(v => new Position2D(v.X * 180 / Math.PI, v.Y * 180 / Math.PI)).ToList());
}
