/*
 * Runs the startup splash. One logo is shown while the Garage scene loads additively in the
 * background, then it fades out and a second logo fades in. The sequence then waits for a signal
 * before fading out and destroying the splash objects. Matinee drives the whole sequence. FadeOut
 * and FadeIn animate the logo material and the camera background over fadeLength seconds.
 * ReadyToFaeOut must be called, usually through the static instance, or the sequence holds on the
 * second logo.
 */
using UnityEngine;
using System.Collections;

public class Splash : MonoBehaviour
{
    /// <summary>
    /// Set in Start rather than Awake, so code running before this Start sees null.
    /// </summary>
    public static Splash instance;

    public new Camera camera;

    public Renderer garvivioPlane;
    public Renderer zenneZaPlane;

    /// <summary>
    /// All times are in seconds; a zennezaTime of 0 makes the first wait end at once.
    /// </summary>
    public float zennezaTime = 0;
    public float fadeLength = 0.5f;
    public float garvivioTime = 1;
    public float timeBetweenLogos = 0.5f;

    /// <summary>
    /// Set by ReadyToFaeOut; the final fade waits until it is true.
    /// </summary>
    bool isReadyToFadeout = false;

    public void ReadyToFaeOut()
    {
        isReadyToFadeout = true;
    }

    void Awake()
    {
        Debug.Log("SplashScene loaded");
    }

    void Start()
    {
        instance = this;
        DontDestroyOnLoad(this);
        DontDestroyOnLoad(garvivioPlane);
        StartCoroutine(Matinee());
    }

    void ResizeScreen()
    {
        // Skips resizing on devices whose GPU name contains both "Tegra" and "K1".
        if(SystemInfo.graphicsDeviceName.Contains("Tegra") && SystemInfo.graphicsDeviceName.Contains("K1"))
        {
            return;
        }

        // Widths over 1200 scale by 0.75, and over 1900 by 0.66 instead. For example, 2560x1600
        // becomes 1689x1056.
        float scaleFactor = 1.0f;
        if(Screen.width > 1200)
        	scaleFactor = 0.75f;

        if(Screen.width > 1900)
            scaleFactor = 0.66f;
        Screen.SetResolution((int)(Screen.width * scaleFactor), (int)(Screen.height * scaleFactor), true);
    }

    IEnumerator Matinee()
    {
        Shader.WarmupAllShaders();
        zenneZaPlane.gameObject.SetActive(true);
        garvivioPlane.gameObject.SetActive(false);
		// Waits one frame so the first logo is on screen before loading begins.
		yield return 0;
        
        // Additive loading leaves the splash objects in place while Garage loads.
        AsyncOperation ao = Application.LoadLevelAdditiveAsync("Garage");
        // The first logo stays up until zennezaTime passes or loading reaches half.
        for (float dt = 0; dt < zennezaTime && ao.progress < 0.5f; dt += Time.deltaTime)
		{
			yield return 0;
		}

        yield return StartCoroutine(FadeOut(zenneZaPlane));

        zenneZaPlane.gameObject.SetActive(false);
        garvivioPlane.material.color = new Color(0, 0, 0, 1);
        garvivioPlane.gameObject.SetActive(true);
        yield return new WaitForSeconds(timeBetweenLogos);

        yield return StartCoroutine(FadeIn(garvivioPlane, new Color(0.1367f, 0.121f, 0.125f, 1.0f)));

		// The second logo stays for at most garvivioTime seconds, or less if loading finishes
		// first.
		for (float dt = 0; dt < garvivioTime && !ao.isDone; dt += Time.deltaTime)
		{
			yield return 0;
		}
        // This waits garvivioTime again after the loop above.
        yield return new WaitForSeconds(garvivioTime);

        // Polls once per frame until ReadyToFaeOut has been called.
        while(!isReadyToFadeout)
		{
			yield return 0;
		}

        yield return StartCoroutine(FadeOut(garvivioPlane));
        Destroy(gameObject);
        Destroy(garvivioPlane.gameObject);

        if (zenneZaPlane != null && zenneZaPlane.gameObject != null)
        {
            Destroy(zenneZaPlane.gameObject);
        }

        // The GUI camera is enabled only once the splash is gone.
        if (CGame.Instance != null)
        {
            CGame.Instance.GUICamera.gameObject.SetActive(true);
        }
    }

    IEnumerator FadeOut(Renderer target)
    {
        Color32 oCamColor = (Color32)camera.backgroundColor;
        for (float dt = 0; dt < fadeLength; dt += Time.deltaTime)
        {
            // Logo brightness falls linearly from 0.5 to 0 while the camera lerps from its current
            // colour to black. At dt 0.25 with fadeLength 0.5, brightness is 0.25.
            float col = 0.5f - dt / fadeLength / 2.0f;
            target.material.color = new Color(col, col, col, 1);

            camera.backgroundColor = Color32.Lerp(oCamColor, (Color32)Color.black, dt / fadeLength);
            yield return 0;
        }
        // The loop stops before dt reaches fadeLength, so the end values are set explicitly.
        target.material.color = new Color(0, 0, 0, 1);
        camera.backgroundColor = new Color(0, 0, 0, 1);

    }

    IEnumerator FadeIn(Renderer target, Color cameraBgColor)
    {
        for (float dt = 0; dt < fadeLength; dt += Time.deltaTime)
        {
            // Brightness rises from 0 to 0.5, and the camera scales the target colour up from
            // black.
            float col = dt / fadeLength / 2.0f;
            target.material.color = new Color(col, col, col, 1);

            float camCol = dt / fadeLength;
            camera.backgroundColor = new Color(camCol * cameraBgColor.r, camCol * cameraBgColor.g, camCol * cameraBgColor.b, 1);
            yield return 0;
        }
        target.material.color = new Color(0.5f, 0.5f, 0.5f, 1);
        camera.backgroundColor = cameraBgColor;

    }
}
