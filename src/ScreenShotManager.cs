/*
 * Collects full-screen captures, each tagged with a ScreenShotType, into a list that Start
 * creates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScreenShotManager : MonoBehaviour {


    public List<ScreenShot> screenshots;

    [System.Serializable]
    public class ScreenShot
    {
        public enum ScreenShotType
        {
            LongShot,
            JumpKill,
            WaterDeath

        }

        public Texture2D screenshot;
        public ScreenShotType type;


        public ScreenShot(ScreenShotType type, Texture2D screenshot)
        {
            this.screenshot = screenshot;
            this.type = type;
        }

    }




    // Use this for initialization
    void Start ()
    {
        screenshots = new List<ScreenShot>();
    }

    /// <summary>
    /// It waits for the end of the frame so ReadPixels copies the finished frame into a
    /// screen-sized RGB24 texture without mipmaps. Apply uploads the pixels before the texture is
    /// stored.
    /// </summary>
    private IEnumerator CaptureScreen(ScreenShot.ScreenShotType type)
    {
        yield return new WaitForEndOfFrame();

        Texture2D tex2D = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        tex2D.ReadPixels(new Rect(0,0, Screen.width, Screen.height), 0, 0, false);
        tex2D.Apply();

        screenshots.Add(new ScreenShot(type, tex2D));
    }

}
