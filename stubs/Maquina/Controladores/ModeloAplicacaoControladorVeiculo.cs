// Stand-ins for the maker's vehicle application models and the controller device behind them. The
// screen hands them its device session when it runs; InicializarControlador creates the controller
// and publishes ControladorInicializado; every command changes state a caller can read; Sensores,
// Indicadores and TiroRetoAngle change when the device (the host, a test) reports them. The guide
// model follows its device's session: it takes the session a SessaoDoDispositivoAlterada brings.
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.TiposAplicacao;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens;
using Solribex.Maquina.Controladores.Mensagens.Controladores.Eventos;
using Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Controladores.Mensagens.Veiculo.Eventos;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.Sensores.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Eventos;
using Solribex.Maquina.Mensagens.ModuloTrabalho.Trabalhos.Dados;
using Solribex.Mathematics.Model.Geographic;

namespace Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo;

public class StatusControlador
{
    public bool CorteSecao { get; set; }

    public bool Ligado { get; set; } = true;
}

public record ConfiguracaoControlador(SessaoDeTrabalho SessaoDeTrabalho);

public class ControladorVeiculo(IdentidadeDispositivoControlando identidade, SessaoDeTrabalho sessaoDeTrabalho)
{
    public IdentidadeDispositivoControlando Identidade { get; } = identidade;

    public StatusControlador StatusControlador { get; } = new();

    public ConfiguracaoControlador ConfiguracaoControlador { get; } = new(sessaoDeTrabalho);
}

public enum TipoDeLinha
{
    RetaAb,
    CurvaAb,
    CurvaLivre
}

internal sealed class ComandoControlador(Action<object> acao) : ICommand
{
    public event EventHandler CanExecuteChanged { add { } remove { } }

    public bool CanExecute(object parameter) => true;

    public void Execute(object parameter) => acao(parameter);
}

public abstract class ModeloAplicacaoControladorVeiculo : INotifyPropertyChanged
{
    private readonly IdentidadeTipoControlador tipoControlador;

    protected ModeloAplicacaoControladorVeiculo(Bus bus, MonitorDispositivos monitorDispositivos,
        RepositorioOperacao repositorioOperacao, IdentidadeTipoControlador tipoControlador)
    {
        Bus = bus;
        MonitorDispositivos = monitorDispositivos;
        this.tipoControlador = tipoControlador;
        ComandoCarregarTrabalho = new ComandoControlador(_ =>
            TrabalhoSelecionado = repositorioOperacao.ObterTrabalho(SessaoDoDispositivo?.Identidade.IdentidadeDispositivo));
        ComandoFinalizar = new ComandoControlador(_ => FinalizarControlador());
        ComandoAlterarCorteSecao = new ComandoControlador(_ =>
        {
            if (Controlador != null) Controlador.StatusControlador.CorteSecao = !Controlador.StatusControlador.CorteSecao;
        });
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public Bus Bus { get; }

    public MonitorDispositivos MonitorDispositivos { get; }

    public IdentidadeDispositivoControlando Identidade { get; private set; }

    public SessaoDoDispositivo SessaoDoDispositivo
    {
        get;
        set
        {
            field = value;
            Identidade = value == null ? null : new(value.Identidade.IdentidadeDispositivo, tipoControlador);
        }
    }

    public Trabalho TrabalhoSelecionado { get; set => Alterar(ref field, value); }

    public ControladorVeiculo Controlador { get; private set => Alterar(ref field, value); }

    public bool NavigationMode { get; set; }

    public ICommand ComandoCarregarTrabalho { get; }

    public ICommand ComandoFinalizar { get; }

    public ICommand ComandoAlterarCorteSecao { get; }

    protected Position2D PosicaoAtual =>
        MonitorDispositivos.MonitorDispositivosTrabalhando.Selecionado?.Status.StatusSensorPosicao.Posicao ?? default;

    public Task InicializarControlador()
    {
        Controlador = new ControladorVeiculo(Identidade, SessaoDoDispositivo.SessaoDeTrabalho);
        return Bus.Publish(new ControladorInicializado(Identidade));
    }

    public Task FinalizarControlador()
    {
        Controlador = null;
        return Task.CompletedTask;
    }

    protected void Alterar<T>(ref T campo, T valor, [CallerMemberName] string propriedade = null)
    {
        campo = valor;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propriedade));
    }
}

public class ModeloAplicacaoControladorVeiculoNenhum(Bus bus, MonitorDispositivos monitorDispositivos,
    RepositorioOperacao repositorioOperacao) : ModeloAplicacaoControladorVeiculo(bus, monitorDispositivos,
    repositorioOperacao, new IdentidadeTipoControlador(FabricaIdentidadeTipoAplicacao.Veiculo, 0));

public class ModeloAplicacaoControladorVeiculoGuia : ModeloAplicacaoControladorVeiculo
{
    private int linhasCriadas;

    public ModeloAplicacaoControladorVeiculoGuia(Bus bus, MonitorDispositivos monitorDispositivos,
        RepositorioOperacao repositorioOperacao)
        : base(bus, monitorDispositivos, repositorioOperacao, new IdentidadeTipoControlador(FabricaIdentidadeTipoAplicacao.Veiculo, 1))
    {
        ComandoAlterarStatus = new ComandoControlador(_ =>
        {
            if (Controlador != null) Controlador.StatusControlador.Ligado = !Controlador.StatusControlador.Ligado;
        });
        ComandoTipoDeLinhaRetaAb = new ComandoControlador(_ => TipoDeLinha = TipoDeLinha.RetaAb);
        ComandoTipoDeLinhaCurvaAb = new ComandoControlador(_ => TipoDeLinha = TipoDeLinha.CurvaAb);
        ComandoTipoDeLinhaCurvaLivre = new ComandoControlador(_ => TipoDeLinha = TipoDeLinha.CurvaLivre);
        ComandoMarcarPontoA = new ComandoControlador(_ =>
        {
            PontoA = PosicaoAtual;
            PontoACriado?.Invoke(this, EventArgs.Empty);
        });
        ComandoMarcarPontoB = new ComandoControlador(_ =>
        {
            PontoB = PosicaoAtual;
            PontoBCriado?.Invoke(this, EventArgs.Empty);
            if (PontoA != null) GuardarLinha($"{TipoDeLinha} {PontoA} {PontoB}");
        });
        ComandoGravarCurvaLivre = new ComandoControlador(_ => GuardarLinha($"{TipoDeLinha.CurvaLivre} {PosicaoAtual}"));
        ComandoPintarLinhaAbGuardadaSelecionada = new ComandoControlador(_ => LinhaAbPintada = LinhaAbGuardadaSelecionada);
        ComandoAbrirBussolaTiroRecto = new ComandoControlador(_ => BussolaAberta = true);
        ComandoFecharBussolaTiroRecto = new ComandoControlador(manterAngulo =>
        {
            BussolaAberta = false;
            AnguloTiroRetoGuardado = manterAngulo is true ? TiroRetoAngle : null;
        });
        ComandoAlinharTiroReto = new ComandoControlador(_ => PosicaoAlinhamento = PosicaoAtual);
        ComandoMarcarBandera = new ComandoControlador(_ => Bandeiras.Add(PosicaoAtual));
        ComandoIniciarBordadura = new ComandoControlador(_ => CriandoBordadura = true);
        ComandoFinalizarBordadura = new ComandoControlador(_ =>
        {
            CriandoBordadura = false;
            _ = Bus.Publish(new EventoVeiculoBordaduraCriada(true));
        });
        ComandoMostrarEsconderBordadura = new ComandoControlador(exibir => BordaduraVisivel = exibir is not false);
        ComandoMostrarEsconderBuffer = new ComandoControlador(_ => MargemBordaduraVisivel = !MargemBordaduraVisivel);
        ComandoImportarLinhas = new ComandoControlador(_ => GuardarLinha($"Importada {PosicaoAtual}"));
        ComandoImportarBordadura = new ComandoControlador(_ => BordaduraImportada = true);
        // Created before any screen, so this runs before a screen's handler restarts the controller.
        bus.RegisterEventHandler<SessaoDoDispositivoAlterada>((evento, _) =>
        {
            if (Equals(evento.SessaoDoDispositivo.Identidade, SessaoDoDispositivo?.Identidade))
                SessaoDoDispositivo = evento.SessaoDoDispositivo;
            return Task.CompletedTask;
        });
    }

    public event EventHandler PontoACriado;

    public event EventHandler PontoBCriado;

    public SensoresVeiculo Sensores { get; set => Alterar(ref field, value); } = new();

    public IndicadoresVeiculo Indicadores { get; set => Alterar(ref field, value); } = new();

    public float TiroRetoAngle { get; set => Alterar(ref field, value); }

    public bool InvalidateDrawBoolean { get; set; }

    public ObservableCollection<string> LinhasAbGuardadas { get; } = new();

    public string LinhaAbGuardadaSelecionada { get; set; }

    public string LinhaAbPintada { get; private set; }

    public TipoDeLinha TipoDeLinha { get; private set; }

    public Position2D? PontoA { get; private set; }

    public Position2D? PontoB { get; private set; }

    public bool BussolaAberta { get; private set; }

    public float? AnguloTiroRetoGuardado { get; private set; }

    public Position2D? PosicaoAlinhamento { get; private set; }

    public List<Position2D> Bandeiras { get; } = new();

    public bool CriandoBordadura { get; private set; }

    public bool BordaduraVisivel { get; private set; }

    public bool MargemBordaduraVisivel { get; private set; }

    public bool BordaduraImportada { get; private set; }

    public ICommand ComandoAlterarStatus { get; }
    public ICommand ComandoTipoDeLinhaRetaAb { get; }
    public ICommand ComandoTipoDeLinhaCurvaAb { get; }
    public ICommand ComandoTipoDeLinhaCurvaLivre { get; }
    public ICommand ComandoMarcarPontoA { get; }
    public ICommand ComandoMarcarPontoB { get; }
    public ICommand ComandoGravarCurvaLivre { get; }
    public ICommand ComandoPintarLinhaAbGuardadaSelecionada { get; }
    public ICommand ComandoAbrirBussolaTiroRecto { get; }
    public ICommand ComandoFecharBussolaTiroRecto { get; }
    public ICommand ComandoAlinharTiroReto { get; }
    public ICommand ComandoMarcarBandera { get; }
    public ICommand ComandoIniciarBordadura { get; }
    public ICommand ComandoFinalizarBordadura { get; }
    public ICommand ComandoMostrarEsconderBordadura { get; }
    public ICommand ComandoMostrarEsconderBuffer { get; }
    public ICommand ComandoImportarLinhas { get; }
    public ICommand ComandoImportarBordadura { get; }

    private void GuardarLinha(string descricao) => LinhasAbGuardadas.Add($"{++linhasCriadas}: {descricao}");
}
