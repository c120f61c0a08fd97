namespace Solribex.Maquina.Controladores.Guide.Core.ViewModel.Principal.ModuloVeiculoGuia.Operacao
{
    /// <summary>
    /// Pairs a sensor identity with its reading, both kept as strings.
    /// </summary>
    public class Sensor
    {
        public Sensor(string identidade, string valor)
        {
            Identidade = identidade;
            Valor = valor;
        }

        public string Identidade { get; set; }
        public string Valor { get; set; }
    }
}
