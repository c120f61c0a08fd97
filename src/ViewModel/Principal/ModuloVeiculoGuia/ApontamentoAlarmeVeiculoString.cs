/*
 * Alarm kinds for the guided vehicle, with implicit int values and Nenhum at zero as the default.
 */
namespace Solribex.Maquina.Controladores.Guide.Core.ViewModel.Principal.ModuloVeiculoGuia
{
    public enum ApontamentoAlarmeVeiculoString
    {
        Nenhum,
        VelocidadeMaxima,
        VelocidadeAngularMaxima,
        DesvioTrajetoria,
        SaiuDaBordadura,
        TipoDeSinalGps,
        PerdaDeSinalGps,
        QuantidadeBaixasDeSatélite,
        Bandeira
    }
}
