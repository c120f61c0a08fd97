// Stand-ins for the maker's controller events.
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados;

namespace Solribex.Maquina.Controladores.Mensagens.Controladores.Eventos
{
    public record ControladorInicializado(IdentidadeDispositivoControlando Identidade);
}

namespace Solribex.Maquina.Controladores.Mensagens.Veiculo.Eventos
{
    public record EventoVeiculoBordaduraCriada(bool BordaduraCriada);
}
