namespace Solribex.Maquina.Controladores.Guide.Core.ViewModel.Principal.ModuloVeiculoGuia.Operacao
{ 
    /// <summary>
    /// Pairs an indicator identity with its value, both kept as strings.
    /// </summary>
    public class Indicador
    {
        public Indicador(string identidade, string valor)
        {
            Identidade = identidade;
            Valor = valor;
        }

        public string Identidade { get; set; }
        public string Valor { get; set; }
    }
}
