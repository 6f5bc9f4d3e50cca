// Stand-in for the native share sheet plug-in, which can't be had here: a screenshot is the
// number of the frame it was taken on, and sharing prints a Share: line.
using System;
using UnityEngine;

public class UniShare : MonoBehaviour
{
    public static UniShare instance;
    private int _capturedFrame = -1;

    void Awake()
    {
        instance = this;
    }

    public void TakeScreenshot()
    {
        _capturedFrame = Time.frameCount;
    }

    public void ShareScreenshot(int score)
    {
        Console.WriteLine("Share: screenshot of frame " + _capturedFrame + ", score " + score);
    }
}
