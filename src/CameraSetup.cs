using UnityEngine;

public class CameraSetup : MonoBehaviour
{

    // Use this for initialization
    void Awake()
    {
        //Sets a mathmatical comparison resolution size which allows the game to perform
        //optimally on multiple devices.
        float referenceWidth = 1536;
        float referenceHeight = 2048;
        int ppu = 100;

        float referenceAspectRatio = referenceWidth / referenceHeight;
        float windowAspectRatio = (float)Screen.width / Screen.height;

        //need to scale ortho size
        if (windowAspectRatio >= referenceAspectRatio)
            Camera.main.orthographicSize = referenceHeight / 2 / ppu;
        else
        {
            // Narrower screens grow the size so the reference width stays visible: 1080x1920 gives
            // 0.75 / 0.5625 = 1.333, so size 10.24 becomes about 13.65.
            float differenceInSize = referenceAspectRatio / windowAspectRatio;
            Camera.main.orthographicSize = referenceHeight / 2 / ppu * differenceInSize;
        }

        g_SingletonMonoBehaviour<GameStateMachine>.g_Instance.InitStateMachine();      
    }
}
