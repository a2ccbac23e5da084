// Stand-in for the MatBlazor package: sizes of MatProgressCircle.
namespace MatBlazor;

public enum MatProgressCircleSize
{
    Small,
    Large
}
