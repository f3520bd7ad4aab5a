using System;

/// <summary>
/// A slot's rectangle in the shop, as anchors between 0 and 1 of the shop's area.
/// </summary>
[Serializable]
public class AnchorPoints
{
    public float _minX;
    public float _maxX;
    public float _minY;
    public float _maxY;
}
