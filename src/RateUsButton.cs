/*
 * Forwards a rate-us press to a static page-opening call on SupportUsPrompt.
 */
using UnityEngine;

public class RateUsButton : MonoBehaviour
{
    public void RateUsPressed()
    {
        SupportUsPrompt.OpenAttraktPage();
    }
}
