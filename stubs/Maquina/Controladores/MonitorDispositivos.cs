// Stand-in for the maker's device monitor: the working devices, with the selected one's position
// status as the device reports it, and the eight alarm and telemetry collections.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.ApontamentosAlarme;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.ApontamentosAlarmeResumido;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.TelemetriasContinua;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.TelemetriasContinuaResumida;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.TelemetriasIntermitente;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.TelemetriasIntermitenteResumida;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.TelemetriasPontual;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.TelemetriasPontualResumida;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.Dados;
using Solribex.Mathematics.Model.Geographic;

namespace Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao;

public record StatusSensorPosicao(float Velocidade, float PDop, int NumSatelites, Position2D Posicao);

public class StatusDispositivo : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    public StatusSensorPosicao StatusSensorPosicao
    {
        get;
        set
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(StatusSensorPosicao)));
        }
    } = new(0, 0, 0, default);
}

public class DispositivoTrabalhando(IdentidadeDispositivo identidade) : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    public IdentidadeDispositivo Identidade { get; } = identidade;

    public StatusDispositivo Status { get; } = new();

    /// <summary>What the device sends with each position reading.</summary>
    public void ReportarPosicao(StatusSensorPosicao status)
    {
        Status.StatusSensorPosicao = status;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Status)));
    }
}

public class MonitorDispositivosTrabalhando
{
    public ObservableCollection<DispositivoTrabalhando> Dispositivos { get; } = new();

    public DispositivoTrabalhando Selecionado { get; private set; }

    public DispositivoTrabalhando Selecionar(IdentidadeDispositivo identidade)
    {
        Selecionado = Dispositivos.FirstOrDefault(d => d.Identidade == identidade);
        if (Selecionado == null) Dispositivos.Add(Selecionado = new DispositivoTrabalhando(identidade));
        return Selecionado;
    }
}

public class MonitorDispositivos
{
    public MonitorDispositivos()
    {
        ColecaoDeColecaoApontamentoAlarme.CollectionChanged += (_, e) =>
        {
            foreach (ColecaoApontamentoAlarme colecao in e.NewItems ?? Array.Empty<object>())
            {
                colecao.Alarmes.CollectionChanged += AvisarAlarmes;
                foreach (var alarme in colecao.Alarmes) ApontamentoAlarmeRecebido?.Invoke(alarme);
            }
        };
    }

    /// <summary>Raised for every alarm that reaches ColecaoDeColecaoApontamentoAlarme.</summary>
    public event Action<ApontamentoAlarme> ApontamentoAlarmeRecebido;

    public MonitorDispositivosTrabalhando MonitorDispositivosTrabalhando { get; } = new();

    public ObservableCollection<ColecaoApontamentoAlarme> ColecaoDeColecaoApontamentoAlarme { get; } = new();
    public ObservableCollection<ColecaoTelemetriaPontual> ColecaoDeColecaoTelemetriaPontual { get; } = new();
    public ObservableCollection<ColecaoTelemetriaIntermitente> ColecaoDeColecaoTelemetriaIntermitente { get; } = new();
    public ObservableCollection<ColecaoTelemetriaContinua> ColecaoDeColecaoTelemetriaContinua { get; } = new();
    public ObservableCollection<ColecaoApontamentoAlarmeResumido> ColecaoDeColecaoApontamentoAlarmeResumido { get; } = new();
    public ObservableCollection<ColecaoTelemetriaPontualResumida> ColecaoDeColecaoTelemetriaPontualResumida { get; } = new();
    public ObservableCollection<ColecaoTelemetriaIntermitenteResumida> ColecaoDeColecaoTelemetriaIntermitenteResumida { get; } = new();
    public ObservableCollection<ColecaoTelemetriaContinuaResumida> ColecaoDeColecaoTelemetriaContinuaResumida { get; } = new();

    private void AvisarAlarmes(object sender, NotifyCollectionChangedEventArgs e)
    {
        foreach (ApontamentoAlarme alarme in e.NewItems ?? Array.Empty<object>())
            ApontamentoAlarmeRecebido?.Invoke(alarme);
    }
}
