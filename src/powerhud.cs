using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class powerhud : MonoBehaviour
{
    public Image current;
    Texture2D texture;
    Sprite powerSprite;
    public GameObject cc;
    public Sprite defaultSprite;

    PowerBag powerBag;
    // Start is called before the first frame update
    void Start()
    {
        current = GetComponent<Image>();
        powerBag = cc.GetComponent<PowerBag>();
        // cc must carry a PowerBag; the HUD follows only that bag.
        powerBag.PowerChanged += PowerChanged;
    }

    // Update is called once per frame
    void Update()
    {

    }

    void PowerChanged(Power power)
    {
        if(power != null)
        {
            texture = power.VisualPower;
            // Builds a new sprite from the whole texture, pivoted at its centre, on every change,
            // and releases the one built before.
            if(powerSprite != null)
            {
                Destroy(powerSprite);
            }
            powerSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(.5f, .5f));
            current.sprite = powerSprite;
        }
        else
        {
            // A null power means the slot is empty.
            current.sprite = defaultSprite;
        }
    }
}
