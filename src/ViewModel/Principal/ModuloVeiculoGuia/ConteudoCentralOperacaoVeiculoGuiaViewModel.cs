/*
 * Keeps the operation screen's three bindable lists in step with the guide application model and
 * the device monitor. The constructor subscribes to the model's PropertyChanged and the monitor's
 * ApontamentoAlarmeRecebido, and from then on the model's reports and the monitor's alarms drive
 * every change to the lists. Indicator and sensor rows are rebuilt from the model's current
 * values, while alarm rows are only ever appended. Numbers are formatted with the invariant
 * culture, and a missing value shows as an empty string rather than a placeholder.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using PropertyChanged;
using Solribex.Maquina.Controladores.Guide.Core.ViewModel.Principal.ModuloVeiculoGuia.Operacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.Dados;
using Solribex.Mathematics.Model.Dimensions.Time;
using Solribex.Presentation.View.Components.Seletor;

namespace Solribex.Maquina.Controladores.Guide.Core.ViewModel.Principal.ModuloVeiculoGuia;

/// <summary>
/// Operation screen: lists the controller's indicators and sensors as it reports them, and the
/// monitor's alarms as they arrive.
/// </summary>
[AddINotifyPropertyChangedInterface]
public class ConteudoCentralOperacaoVeiculoGuiaViewModel : IModeloApresentacaoConteudoPrincipal
{
    public ConteudoCentralOperacaoVeiculoGuiaViewModel(ConfiguracaoVeiculo configuracaoVeiculo,
        ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculoGuia)
    {
        ConfiguracaoVeiculo = configuracaoVeiculo;
        ModeloAplicacaoControladorVeiculoGuia = modeloAplicacaoControladorVeiculoGuia;

        // Until the model first reports Indicadores or Sensores, those lists stay empty, because
        // nothing fills them at construction.
        ModeloAplicacaoControladorVeiculoGuia.PropertyChanged += ModeloAplicacaoControladorVeiculoGuiaPropertyChanged;
        // Every alarm the monitor raises after this point becomes a row, and alarms raised before
        // the screen was built are not shown.
        ConfiguracaoVeiculo.MonitorDispositivos.ApontamentoAlarmeRecebido += ApontamentoAlarmeRecebido;
    }

    public ConfiguracaoVeiculo ConfiguracaoVeiculo { get; }

    public ModeloAplicacaoControladorVeiculoGuia ModeloAplicacaoControladorVeiculoGuia { get; }

    public ObservableCollection<Indicador> Indicadores { get; } = new();

    public ObservableCollection<Sensor> Sensores { get; } = new();

    public ObservableCollection<Alarme> Alarmes { get; } = new();

    /// <summary>
    /// Formats with two decimals and a dot separator whatever the device culture is, so a value of
    /// 1.5 hours shows as "1.50" and 2 hours as "2.00"; a null time gives an empty string.
    /// </summary>
    private static string Horas(Second? tempo) =>
        tempo?.ToHour().Value.ToString("0.00", CultureInfo.InvariantCulture) ?? string.Empty;

    /// <summary>
    /// Each report replaces the whole list, so the rows always show the latest reading.
    /// </summary>
    private void ModeloAplicacaoControladorVeiculoGuiaPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Properties other than these two are ignored, so raising PropertyChanged for anything
        // else leaves the rows untouched.
        if (e.PropertyName == nameof(ModeloAplicacaoControladorVeiculoGuia.Indicadores))
        {
            var indicadores = ModeloAplicacaoControladorVeiculoGuia.Indicadores;
            // Clear and then three Adds keep the row order fixed (Trabalhando, Translado, Parado);
            // a bound list sees a reset followed by three insertions.
            Indicadores.Clear();
            Indicadores.Add(new Indicador("Trabalhando", Horas(indicadores.TempoTrabalhando)));
            Indicadores.Add(new Indicador("Translado", Horas(indicadores.TempoTranslado)));
            Indicadores.Add(new Indicador("Parado", Horas(indicadores.TempoParado)));
        }
        else if (e.PropertyName == nameof(ModeloAplicacaoControladorVeiculoGuia.Sensores))
        {
            var sensores = ModeloAplicacaoControladorVeiculoGuia.Sensores;
            Sensores.Clear();
            // Only speed and heading are nullable here; a missing one shows as an empty cell,
            // while worked area and yield are always printed.
            Sensores.Add(new Sensor("Velocidade", sensores.Velocidade?.Value.ToString(CultureInfo.InvariantCulture) ?? string.Empty));
            Sensores.Add(new Sensor("Rumo", sensores.Heading?.Value.ToString(CultureInfo.InvariantCulture) ?? string.Empty));
            Sensores.Add(new Sensor("AreaTrabalhada", sensores.AreaTrabalhada.ToString(CultureInfo.InvariantCulture)));
            Sensores.Add(new Sensor("Rendimento", sensores.Rendimento.ToString(CultureInfo.InvariantCulture)));
        }
    }

    private void ApontamentoAlarmeRecebido(ApontamentoAlarme alarme)
    {
        // The cast requires the alarm identity's Valor to be an ApontamentoAlarmeVeiculoString;
        // any other type throws InvalidCastException inside the event handler.
        var nome = ((ApontamentoAlarmeVeiculoString)alarme.Identidade.IdentidadeAlarme.Valor).ToString();
        // The alarm's own timestamp and position are kept, not the time it was received, and rows
        // are never removed here, so the list grows with each alarm.
        Alarmes.Add(new Alarme(nome, alarme.Identidade.DataHora, alarme.Posicao));
    }
}
