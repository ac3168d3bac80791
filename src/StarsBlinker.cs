/*
 * Makes stars pulse by changing the x and y scale of each star every frame, in a direction kept
 * per star in a dictionary. The direction reverses at the size limits and, with a small random
 * chance each frame, at any other time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class StarsBlinker : MonoBehaviour {

    [SerializeField]
    private float maxSize;
    [SerializeField]
    private float minSize;
    [SerializeField]
    private float probabilityOfChangingState;
    [SerializeField]
    private float rateOfChange;

    [SerializeField]
    private Transform[] stars;

    private Dictionary<Transform, bool> star2GrowingState = new Dictionary<Transform, bool>();


	// Update is called once per frame
	void Update ()
    {
        if (stars != null)
        {
            foreach(Transform starTransform in stars)
            {
                bool growing = false;
                // The first frame a star is seen only picks a random direction, so its scale first
                // changes on the next frame.
                if (star2GrowingState.TryGetValue(starTransform, out growing))
                {
                    // apply growth rate
                    float deltaSize = Time.deltaTime * rateOfChange;

                    // Example: with rateOfChange 0.6 at 60 frames per second, the scale changes by
                    // 0.01 per frame.
                    if (!growing)
                    {
                        // shrink the star if not growing
                        deltaSize = -deltaSize;
                    }

                    // Increment star scale
                    Vector3 newScale = starTransform.localScale;
                    newScale += new Vector3(deltaSize, deltaSize, 0);
                    starTransform.localScale = newScale;

                    // Check if we've hit limits and set new state
                    if (newScale.x > maxSize || newScale.y > maxSize)
                    {
                        star2GrowingState[starTransform] = false;
                    }
                    else if (newScale.x < minSize || newScale.y < minSize)
                    {
                        star2GrowingState[starTransform] = true;
                    }

                    // Occasionally change state to add dynamism
                    if(Random.Range(0f, 1f) < probabilityOfChangingState)
                    {
                        // Because growing was read before the limit check, this flip matches any
                        // limit change made this frame. The chance applies per frame, so the flip
                        // rate rises with frame rate.
                        star2GrowingState[starTransform] = !growing;
                    }
                }
                else
                {
                    // first time processing, randomly establish initial state
                    star2GrowingState.Add(starTransform, Random.Range(0f, 1f) < 0.5f);
                }
            }
        }
	}
}
