using UnityEngine;

public class CameraSetup : MonoBehaviour
{

    // Use this for initialization
    void Awake()
    {
        //Sets a mathmatical comparison resolution size which allows the game to perform
        //optimally on multiple devices.
        float xRatio = 1536;
        float yRatio = 2048;
        int ppu = 100;

        float cameraHeight = xRatio / yRatio;
        float windowAspectRatio = (float)Screen.width / Screen.height;

        //need to scale ortho size
        if (windowAspectRatio >= cameraHeight)
            Camera.main.orthographicSize = yRatio / 2 / ppu;
        else
        {
            float differenceInSize = cameraHeight / windowAspectRatio;
            Camera.main.orthographicSize = yRatio / 2 / ppu * differenceInSize;
        }

        g_SingletonMonoBehaviour<GameStateMachine>.g_Instance.InitStateMachine();      
    }
}
