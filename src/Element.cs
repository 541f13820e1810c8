using UnityEngine;

/// <summary>
/// One card of the queue in GameManager: its sprite, its value and its tint.
/// </summary>
public class Element
{
    private Sprite sprite;
    private int value;
    private Color color;

    public void SetSprite(Sprite _sprite)
    {
        sprite = _sprite;
    }

    public Sprite GetSprite()
    {
        return sprite;
    }

    public void SetValue(int _value)
    {
        value = _value;
    }

    public int GetValue()
    {
        return value;
    }

    public void SetColor(Color _color)
    {
        color = _color;
    }

    public Color GetColor()
    {
        return color;
    }
}
