using Solribex.Mathematics.Model.Geographic;

namespace Solribex.Maquina.Controladores.Guide.Core.ViewModel.Principal.ModuloVeiculoGuia.Operacao
{
    /// <summary>
    /// Immutable-looking but fully settable record of one alarm: its identity, the date and time it
    /// fired, and the planar position where it happened.
    /// </summary>
    public class Alarme
    {
        public Alarme(string identidade, DateTime dataHoraAlarme, Position2D posicao)
        {
            Identidade = identidade;
            DataHoraAlarme = dataHoraAlarme;
            Posicao = posicao;
        }

        public string Identidade { get; set; }
        public DateTime DataHoraAlarme { get; set; }
        public Position2D Posicao { get; set; }        
    }
}
