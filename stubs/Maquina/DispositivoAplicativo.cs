// Stand-in for the maker's registry of per-device application settings: the repository sends its
// requests through the bus, and RegistroDispositivoAplicativoVeiculo keeps the records in memory.
// A device with no record gets a new one with every parameter null.
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Modelo;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosAplicativo;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloVeiculo.Aplicativos;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.DispositivosAplicativo;

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.DispositivosAplicativo
{
    public record DispositivoAplicativo<T>(IdentidadeDispositivo IdentidadeDispositivo, T Parametros);
}

namespace Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosAplicativo
{
    public enum AvisosDispositivoAplicativo
    {
        Nenhum,
        DispositivoNaoInformado
    }
}

namespace Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloVeiculo.Aplicativos
{
    public record ParametrosAplicativoVeiculo
    {
        public string Porta { get; set; }

        public uint? Baudrate { get; set; }

        public TipoSensorPosicao? TipoAntena { get; set; }
    }
}

namespace Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloVeiculo.DispositivoAplicativos
{
    using ResultadoDispositivo = Result<DispositivoAplicativo<ParametrosAplicativoVeiculo>, AvisosDispositivoAplicativo>;

    public record ObterOuInicializarDispositivoAplicativoVeiculo(IdentidadeDispositivo Solicitante,
        IdentidadeDispositivo IdentidadeDispositivo) : IMensagem<ResultadoDispositivo>;

    public record AlterarDispositivoAplicativoVeiculo(IdentidadeDispositivo IdentidadeDispositivo,
        DispositivoAplicativo<ParametrosAplicativoVeiculo> DispositivoAplicativo) : IMensagem<ResultadoDispositivo>;

    public static class RepositorioDispositivoAplicativoVeiculo
    {
        public static Task<ResultadoDispositivo> ObterOuInicializar(Bus bus, IdentidadeDispositivo solicitante,
            IdentidadeDispositivo dispositivo, CancellationToken cancellationToken = default) =>
            bus.Send(new ObterOuInicializarDispositivoAplicativoVeiculo(solicitante, dispositivo), cancellationToken);

        public static Task<ResultadoDispositivo> Alterar(Bus bus, IdentidadeDispositivo dispositivo,
            DispositivoAplicativo<ParametrosAplicativoVeiculo> dispositivoAplicativo,
            CancellationToken cancellationToken = default) =>
            bus.Send(new AlterarDispositivoAplicativoVeiculo(dispositivo, dispositivoAplicativo), cancellationToken);
    }

    /// <summary>The registry server: one record per device, handed out and stored as copies.</summary>
    public class RegistroDispositivoAplicativoVeiculo
    {
        private readonly Dictionary<IdentidadeDispositivo, ParametrosAplicativoVeiculo> registros = new();

        public void Registrar(Bus bus)
        {
            bus.RegisterHandler<ObterOuInicializarDispositivoAplicativoVeiculo, ResultadoDispositivo>((m, _) =>
                Task.FromResult(Responder(m.IdentidadeDispositivo, null)));
            bus.RegisterHandler<AlterarDispositivoAplicativoVeiculo, ResultadoDispositivo>((m, _) =>
                Task.FromResult(Responder(m.IdentidadeDispositivo, m.DispositivoAplicativo?.Parametros)));
        }

        private ResultadoDispositivo Responder(IdentidadeDispositivo dispositivo, ParametrosAplicativoVeiculo novos)
        {
            if (dispositivo is null) return ResultadoDispositivo.Error(AvisosDispositivoAplicativo.DispositivoNaoInformado);

            lock (registros)
            {
                if (novos is not null) registros[dispositivo] = novos with { };
                var parametros = registros.TryGetValue(dispositivo, out var salvos) ? salvos : registros[dispositivo] = new();
                return ResultadoDispositivo.Ok(new(dispositivo, parametros with { }));
            }
        }
    }
}
