/*
 * Maps the layer's FillPattern to the NETRONIC fill value. BackwardDiagonal gets its own value,
 * and every other pattern, ForwardDiagonal included, shares the other one.
 */
using NETRONIC.XGantt;

namespace SmartGanttConfiguration.info;

/// <summary>
/// NETRONIC 간트의 채우기 무늬.
/// </summary>
public partial class NodeLayerInfo
{
    public VcFillPattern VcFillPattern => FillPattern switch
    {
        FillPatternType.BackwardDiagonal => VcFillPattern.Backward_Diagonal_Hatch,
        _ => VcFillPattern.VC_PATTERN_REVERSE_DIAGONALHATCH
    };
}
