// Stand-in for the maker's math library: measured values.
namespace Solribex.Mathematics.Model.Dimensions.Length
{
    public readonly record struct Metre(double Value);
}

namespace Solribex.Mathematics.Model.Dimensions.Speed
{
    public readonly record struct KilometrePerHour(float Value);
}

namespace Solribex.Mathematics.Model.Dimensions.Angle
{
    public readonly record struct Degree(float Value);
}

namespace Solribex.Mathematics.Model.Dimensions.Time
{
    public readonly record struct Hour(float Value);

    public readonly record struct Second(float Value)
    {
        public Hour ToHour() => new(Value / 3600f);

        public static bool operator >(Second tempo, float segundos) => tempo.Value > segundos;

        public static bool operator <(Second tempo, float segundos) => tempo.Value < segundos;
    }
}
