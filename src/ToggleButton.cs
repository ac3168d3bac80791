/// <summary>
/// A button that shows an on or off state it is given (FastForwardButton).
/// </summary>
public interface ToggleButton
{
    void SetButtonToggleState(bool isOn);
}
