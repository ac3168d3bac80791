/*
 * Rotates the hue of the SpriteRenderer on this object, or its Image if there is no
 * SpriteRenderer, through a full circle every cycleTime seconds. The saturation and value of the
 * starting colour are kept.
 */
using UnityEngine;
using UnityEngine.UI;

public class GraphicColourCycler : MonoBehaviour
{
    public Graphic[] graphics;
    public float cycleTime = 1;
    SpriteRenderer sRend;
    Image img;
    private HSVColor col;
    private struct HSVColor
    {
        public float h;
        public float s;
        public float v;

        public HSVColor(float h, float s, float v)
        {
            this.h = h;
            this.v = v;
            this.s = s;
        }

        public HSVColor(Color col)
        {
            Color.RGBToHSV(col, out h, out s, out v);
        }

        public Color GetColor()
        {
            return Color.HSVToRGB(h, s, v);
        }
    }

    void Awake()
    {
        sRend = gameObject.GetComponent<SpriteRenderer>();
        img = gameObject.GetComponent<Image>();
    }
    // Use this for initialization
    void Start()
    {
        // With neither component present, the colour stays all zero and Update writes nowhere.
        if (sRend != null)
        {
            col = new HSVColor(sRend.color);
        }
        else if(img)
        {
            col = new HSVColor(img.color);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Hue runs from 0 to 1 and wraps. With cycleTime 2, a 0.5 s frame adds 0.25 and takes 0.9
        // to 0.15.
        col.h = (col.h + Time.deltaTime / cycleTime) % 1;
        Color c = col.GetColor();
        if (sRend)
        {
            sRend.color = c;
        }
        else if (img)
        {
            img.color = c;
        }
    }
}
