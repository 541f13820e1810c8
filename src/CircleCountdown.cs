using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The circle on the revive offer: while it runs it empties over COUNTDOWN_DURATION seconds, then
/// gives the final result.
/// </summary>
public class CircleCountdown : MonoBehaviour
{
    public static CircleCountdown Instance;

    private const float COUNTDOWN_DURATION = 5;

    [SerializeField]
    private Image circle;

    private bool toUpdate;

    private void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
        if (!toUpdate)
        {
            return;
        }

        circle.fillAmount -= Time.deltaTime / COUNTDOWN_DURATION;

        if (circle.fillAmount <= 0)
        {
            toUpdate = false;
            GameOverUI.Instance.GameOverOver();
        }
    }

    /// <summary>
    /// true starts the circle full, false stops it.
    /// </summary>
    public void SetToUpdate(bool _boolean)
    {
        toUpdate = _boolean;

        if (_boolean)
        {
            circle.fillAmount = 1;
        }
    }
}
