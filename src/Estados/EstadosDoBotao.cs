/*
 * Five button states with implicit values, Normal being zero and the default.
 */
namespace Solribex.Maquina.Controladores.Guide.Core.Estados
{
    public enum EstadosDoBotao
    {
        Normal,
        Pressionado,
        Desabilitado,
        Atencao,
        Erro
    }
}
