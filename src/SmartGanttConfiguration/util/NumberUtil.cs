using SmartGanttConfiguration.system;

namespace SmartGanttConfiguration.util;

public static class NumberUtil
{
    /// <summary>
    /// 값을 소수 digit 자리에서 맞춘다. ROUND(=OneDecimal) 와 WHOLE(=Round) 는 반올림, DECREASE(=TwoDecimal) 는 내림,
    /// 나머지(UpperWhenEndDate, ROUNDING)는 올림.
    /// </summary>
    public static decimal GetQuantityByRoundingModeAndDigit(RoundingModeCriteria mode, int digit, decimal value)
    {
        digit = Math.Max(0, Math.Min(digit, 28));
        decimal scale = 1m;
        for (int i = 0; i < digit; i++)
        {
            scale *= 10m;
        }

        return mode switch
        {
            RoundingModeCriteria.WHOLE or RoundingModeCriteria.ROUND => Math.Round(value, digit, MidpointRounding.AwayFromZero),
            RoundingModeCriteria.DECREASE => Math.Floor(value * scale) / scale,
            _ => Math.Ceiling(value * scale) / scale
        };
    }
}
