// Stand-ins for the maker's controller readings: what the vehicle controller reports of its sensors
// and of its working times.
using Solribex.Mathematics.Model.Dimensions.Angle;
using Solribex.Mathematics.Model.Dimensions.Speed;
using Solribex.Mathematics.Model.Dimensions.Time;

namespace Solribex.Maquina.Mensagens.ModuloControlador.Sensores.Dados;

public record SensoresVeiculo(KilometrePerHour? Velocidade = null, Degree? Heading = null, float AreaTrabalhada = 0,
    float Rendimento = 0);

public record IndicadoresVeiculo(Second? TempoTrabalhando = null, Second? TempoTranslado = null, Second? TempoParado = null);
