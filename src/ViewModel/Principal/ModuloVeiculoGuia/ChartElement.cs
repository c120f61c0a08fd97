/*
 * Holds one chart entry pairing a name, a color and a float value, all set once in the constructor
 * and exposed only through read-only properties.
 */
using Solribex.Mathematics.Model.Drawing;

namespace Solribex.Maquina.Controladores.Guide.Core.ViewModel.Principal.ModuloVeiculoGuia;

public class ChartElement
{
    private string name;
    private Color color;
    private float value;

    public ChartElement(string name, Color color, float value)
    {
        this.name = name;
        this.color = color;
        this.value = value;
    }

    public string Name
    {
        get { return name; }
    }

    public Color Color
    {
        get { return color; }
    }

    public float Value
    {
        get { return value; }
    }
}
