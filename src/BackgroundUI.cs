/*
 * Shows the background sprite that GlobalManager gives for the selected theme, when another script
 * asks through Instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackgroundUI : MonoBehaviour
{
    public static BackgroundUI Instance;

    [SerializeField]
    private Image background;

    private void Awake()
    {
        Instance = this;
    }

    public void ChangeBackground()
    {
        background.sprite = GlobalManager.Instance.GetBackground(GlobalManager.Instance.GetThemeSelected());
    }
}
