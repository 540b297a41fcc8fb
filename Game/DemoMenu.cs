/*
 * Plays an optional full-screen movie in a loop until the player presses a key or touches the
 * screen, then loads the demo level. Input is checked both in Update and between movie plays in
 * LoopMovie.
 */
using System;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(GUITexture))]
[RequireComponent(typeof(AudioSource))]
public class DemoMenu : MonoBehaviour
{
    private GUITexture videoGUItex;
    private AudioSource movieAS;

    public string PathToMovieInStreamingAssets = String.Empty;

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        StartCoroutine(LoopMovie());
    }

    // Update is called once per frame
    void Update()
    {
        if (!(Input.anyKey || Input.touches.Length > 0))
        {
            return;
        }

        GameManager.Instance.singlePlayer.DemoModel.loadLevel();
    }

    public IEnumerator LoopMovie()
    {
        while (true)
        {
            // With an empty path no movie plays, and the loop only polls input once per frame.
            if (!String.IsNullOrEmpty(PathToMovieInStreamingAssets))
            {
                // CancelOnInput lets a touch or key end the movie early; the input check below
                // then decides whether to leave the loop.
                Handheld.PlayFullScreenMovie(
                    PathToMovieInStreamingAssets, Color.black,
                    FullScreenMovieControlMode.CancelOnInput,
                    FullScreenMovieScalingMode.AspectFit);
            }

            if (Input.anyKey || Input.touches.Length > 0)
            {
                GameManager.Instance.singlePlayer.DemoModel.loadLevel();
                break;
            }

            yield return null;
        }
    }
}
