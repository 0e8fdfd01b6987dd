/*
 * Shows a loading overlay whose text cycles "Loading" through "Loading..." by one dot each second.
 * A static reference lets other code show or hide it with On and Off.
 */
using UnityEngine;

public class ShotLoading : MonoBehaviour {

    static ShotLoading _shared = null;
    public static ShotLoading Shared {
        get { return _shared;}
    }

    [SerializeField]
    CatlikeCoding.TextBox.TextBox loadingText;

    [SerializeField]
    tk2dSpriteAnimator miniOgre;

    int dotCount = 0;
    int dotCountMax = 3;

    float delta = 0f;
    string loading = "Loading";


    /// <summary>
    /// Public so ResourceManager can call it. It registers the shared instance and starts hidden.
    /// </summary>
    public void Awake()
    {
        _shared = this;
        Off();
    }

    void Update()
    {
        delta += Time.deltaTime;
        // The text changes only after more than one second has built up, so it is first drawn
        // about a second after the overlay becomes visible.
        if (delta > 1f)
        {
            delta = 0f;
               
            dotCount++;

            // The dot count runs 1, 2, 3, then 0, then starts again.
            if (dotCount > dotCountMax)
            {
                dotCount = 0;
            }
            string dots = string.Empty;
            for (int i = 0; i < dotCount; i++)
            {
                dots += ".";
            }
            loadingText.SetText(string.Format("<outline>{0}{1}", loading,dots));
            loadingText.RenderText();
        }
    }

    public void On()
    {
        gameObject.SetActive(true);
    }

    public void Off()
    {
        gameObject.SetActive(false);
    }

}
