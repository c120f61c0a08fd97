namespace Solribex.Maquina.Controladores.Guide.Core.Workers;

/// <summary>
/// Clock service registered by the local services builder; it offers no members yet.
/// </summary>
public class ServicoRelogio
{
}
