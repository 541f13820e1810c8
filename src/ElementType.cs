using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A target card on the left or right side; its Image shows its sprite and its value is the one a
/// card must have to be sorted to it.
/// </summary>
public class ElementType : MonoBehaviour
{
    private int value;

    public void ActivateObject()
    {
        gameObject.SetActive(true);
    }

    public void DeactivateObject()
    {
        gameObject.SetActive(false);
    }

    public void SetSprite(Sprite _sprite)
    {
        GetComponent<Image>().sprite = _sprite;
    }

    public Sprite GetSprite()
    {
        return GetComponent<Image>().sprite;
    }

    public void SetValue(int _value)
    {
        value = _value;
    }

    public int GetValue()
    {
        return value;
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }
}
