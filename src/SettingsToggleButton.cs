using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A settings toggle on a Button: taps go to OnClick, and every change of state reaches SetState at once.
/// </summary>
[RequireComponent(typeof(Button))]
public abstract class SettingsToggleButton : MonoBehaviour
{
    protected Button button;
    bool currentState;

    protected bool state
    {
        get { return currentState; }
        set
        {
            currentState = value;
            SetState();
        }
    }

    protected virtual void Awake()
    {
        button = GetComponent<Button>();
        button.onClick.AddListener(OnClick);
    }

    protected abstract void SetState();

    public abstract void OnClick();
}
