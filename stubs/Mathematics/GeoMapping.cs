// Stand-in for the maker's math library: a map of shapes.
using Solribex.Mathematics.Model.Geographic;

namespace Solribex.Mathematics.Model.GeoMapping;

public enum ShapeType
{
    Point,
    Polyline,
    Polygon
}

public record Polygon(IReadOnlyList<Position2D> Points);

public abstract class Shape
{
}

public class PolygonShape : Shape
{
    public List<Polygon> Polygons { get; } = new();
}

public class ShapeMap(ShapeType shapeType)
{
    public ShapeType ShapeType { get; } = shapeType;

    public HashSet<Shape> Shapes { get; } = new();

    public Shape NewShape() => ShapeType == ShapeType.Polygon
        ? new PolygonShape()
        : throw new NotSupportedException($"Mapa de {ShapeType} não tem forma própria");
}
