/*
 * Declares three Unity PropertyAttribute types that only carry data: a marker with no fields, a
 * tooltip text, and a tooltip text with min and max bounds.
 */
using UnityEngine;

public class AdvertiserOptInAttribute : PropertyAttribute
{
    public AdvertiserOptInAttribute()
    {
    }
}

public class TooltipAttribute : PropertyAttribute
{
    public readonly string text;

    public TooltipAttribute(string text)
    {
        this.text = text;
    }
}

public class RangedTooltipAttribute : PropertyAttribute
{
    public readonly float min;
    public readonly float max;
    public readonly string text;


    public RangedTooltipAttribute(string text, float min, float max)
    {
        this.text = text;
        this.min = min;
        this.max = max;
    }

}
