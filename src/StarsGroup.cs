/*
 * Colours the first starsCount images white and the rest black; a count above the array length
 * lights them all.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarsGroup : MonoBehaviour {

    [SerializeField]
    private Image[] stars;

    public void SetNumberOfStars(int starsCount)
    {
        for(int i = 0; i < stars.Length; i++)
        {
            if(i < starsCount)
            {
                stars[i].color = Color.white;
            }
            else
            {
                stars[i].color = Color.black;
            }
        }
    }
}
