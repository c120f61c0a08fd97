using System.Collections.ObjectModel;
using System.ComponentModel;
using Solribex.Mathematics.Model.Geographic;

namespace Solribex.Maquina.Controladores.Guide.Core.ViewModel.Informacao;

public partial class InformacaoDoGpsViewModel
{
    /// <summary>
    /// The map recentres on the first position and then on every tenth one.
    /// </summary>
    private const int PosicoesPorCentralizacao = 10;

    /// <summary>
    /// Each position the selected device reports, while tracking, joins the buffer and the track
    /// drawn from it.
    /// </summary>
    private void OnStatusVehicleSelectedChanged(object sender, PropertyChangedEventArgs e)
    {
        if (!getPositionData)
            return;

        bufferPosicoes.Add(SeletorVeiculoGuia.MonitorDispositivos.MonitorDispositivosTrabalhando.Selecionado.Status.StatusSensorPosicao.Posicao);
        PositionsToDrawList = new ObservableCollection<Position2D>(bufferPosicoes);

        UpdateCenter = contadorCentrar % PosicoesPorCentralizacao == 0;
        contadorCentrar++;
    }
}
