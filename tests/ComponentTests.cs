/*
 * Builds objects by hand, sets the fields each component needs, steps frames through Session.Do
 * and asserts on the resulting state. The material factory, the wheel controller, the
 * pixel-perfect camera and the camera shake are covered. Measured values go to the xunit output
 * log, so a run shows the actual numbers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;
using Xunit.Abstractions;

/// <summary>Jobs 19-22: components no scene uses, placed on objects built here as their fields ask and run by the engine's frame loop.</summary>
public class ComponentTests
{
    readonly ITestOutputHelper log;

    public ComponentTests(ITestOutputHelper log) { this.log = log; }

    [Fact]
    public void MaterialFactoryKeepsOneNamedMaterialPerShaderUntilDisposed()
    {
        // A Session is needed so that "frames 1" runs the frame in which the destroyed material
        // actually goes away.
        var s = new Session();
        var factory = new MaterialFactory();
        Material bloom = factory.Get("Hidden/Post FX/Bloom");
        // Repeated gets for the same shader name return one cached material.
        Assert.Same(bloom, factory.Get("Hidden/Post FX/Bloom"));
        Assert.Equal("PostFX - Bloom", bloom.name);
        Assert.Equal(HideFlags.DontSave, bloom.hideFlags);
        Assert.Equal("Hidden/Post FX/Bloom", bloom.shader.name);
        // The name is not in Shader.Find's known list, so Find returns null and the factory throws
        // with that message.
        var e = Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Post FX/Missing"));
        Assert.Equal("Shader not found (Hidden/Post FX/Missing)", e.Message);

        factory.Dispose();
        s.Do("frames 1");
        // The disposed material compares equal to null once the frame has run, and the next get
        // builds a fresh one.
        Assert.True(bloom == null);
        Material again = factory.Get("Hidden/Post FX/Bloom");
        Assert.NotSame(bloom, again);
        log.WriteLine("Get -> " + again.name + ", " + again.hideFlags + "; unknown -> " + e.Message + "; after Dispose the old one destroyed: " + (bloom == null));
    }

    [Fact]
    public void WheelSpinsWithArrowKeysAndSetsClampedMotionAmount()
    {
        var s = new Session();
        var wheel = new GameObject("Wheel");
        wheel.AddComponent<Rigidbody>();
        var controller = wheel.AddComponent<ExampleWheelController>();
        controller.acceleration = 20;
        controller.motionVectorRenderer = new GameObject("WheelMesh").AddComponent<MeshRenderer>();
        // PropertyToID returns the same id for a name on every call, so this reads the value the
        // controller writes.
        int motion = Shader.PropertyToID("_MotionAmount");
        // After its first access, material keeps returning the same owned copy, and GetFloat gives
        // 0 for a property not yet set.
        Func<float> amount = () => controller.motionVectorRenderer.material.GetFloat(motion);

        s.Do("key UpArrow down", "wait 0.2");
        float early = amount();
        Assert.InRange(early, 0.01f, 0.25f);
        // After 0.2 s the amount is still below the clamp and equals minus the angular x velocity
        // divided by 100.
        Assert.Equal(-wheel.GetComponent<Rigidbody>().angularVelocity.x / 100f, early, 3);
        s.Do("wait 2");
        float held = amount();
        // Held long enough, the amount stops at the 0.25 clamp, and holding Down reverses it to
        // -0.25.
        Assert.Equal(0.25f, held);
        s.Do("key UpArrow up", "key DownArrow down", "wait 4");
        Assert.Equal(-0.25f, amount());
        log.WriteLine("Up 0.2 s -> _MotionAmount " + early.ToString("0.000") + ", Up 2 s -> " + held + ", then Down 4 s -> " + amount()
            + " (angular velocity x " + wheel.GetComponent<Rigidbody>().angularVelocity.x.ToString("0.0") + ")");
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void PixelPerfectCamSizesFromScreenAndFollowsSnappedToPixels()
    {
        var s = new Session();
        var target = new GameObject("Target");
        target.transform.position = new Vector3(1.01f, 2.003f, 0);
        var cam = new GameObject("Camera").AddComponent<Camera>();
        cam.transform.position = new Vector3(0, 0, -10);
        var pixel = cam.gameObject.AddComponent<PixelPerfectCam>();
        pixel.followTarget = target;

        s.Do("frames 1");
        // 1920 x 1080 against 480 x 320: scale 3.375 floored to 3, so 1080 / 2 / 3 / 32 = 5.625 and 96 screen pixels a unit.
        Assert.True(cam.orthographic);
        Assert.Equal(5.625f, cam.orthographicSize);
        // 1.01 x 96 = 96.96 rounds to 97 pixels, so x becomes 97/96; 2.003 x 96 = 192.288 rounds
        // to 192, so y is exactly 2; z stays -10.
        Assert.Equal(new Vector3(97 / 96f, 2f, -10), cam.transform.position);
        string first = cam.orthographicSize + " at " + cam.transform.position.x.ToString("0.000000");

        Screen.SetResolution(1366, 768, false);
        target.transform.position = new Vector3(-3.3f, 0.5f, 0);
        s.Do("frames 1");
        // 1366 x 768: scale 2.4 floored to 2, so 768 / 2 / 2 / 32 = 6 and 64 screen pixels a unit.
        Assert.Equal(6f, cam.orthographicSize);
        // -3.3 x 64 = -211.2 rounds to -211 pixels; 0.5 x 64 = 32 is already whole.
        Assert.Equal(new Vector3(-211 / 64f, 0.5f, -10), cam.transform.position);
        // 1600 x 1000: scale 3, which does not divide half the height: 500 / 3 / 32.
        Screen.SetResolution(1600, 1000, false);
        s.Do("frames 1");
        // 500/3/32 ≈ 5.20833 has no exact float, so it is compared to five decimal places.
        Assert.Equal(500.0 / 3 / 32, cam.orthographicSize, 5);
        // On an object with no camera: the start's warning alone, no error each frame.
        new GameObject("NoCamera").AddComponent<PixelPerfectCam>();
        s.Do("frames 2");
        log.WriteLine("1920x1080 -> size " + first + "; 1366x768 -> size " + cam.orthographicSize + " at " + cam.transform.position.x.ToString("0.000000"));
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void CameraShakeJittersThenReturnsAndGlitchesOnlyWhenAsked()
    {
        var s = new Session();
        CameraShake shake = null;
        Colorful.Glitch glitch = null;
        Host.Build(() =>
        {
            var go = new GameObject("ShakeCamera");
            go.transform.position = new Vector3(0, 0, -10);
            glitch = go.AddComponent<Colorful.Glitch>();
            shake = go.AddComponent<CameraShake>();
            shake.cameraTransform = go.transform;
        });
        Vector3 rest = shake.cameraTransform.position;

        float farthest = 0;
        var glitchStates = new HashSet<bool>();
        // The fourth argument asks for glitching, so over 20 frames the glitch effect must be seen
        // both on and off.
        shake.DoShake(0.51f, 3, 20, true);
        for (int i = 0; i < 20; i++)
        {
            s.Do("frames 1");
            farthest = Mathf.Max(farthest, Vector3.Distance(rest, shake.cameraTransform.position));
            glitchStates.Add(glitch.enabled);
        }
        Assert.InRange(farthest, 0.1f, 3f);
        Assert.Equal(2, glitchStates.Count);
        s.Do("wait 0.2");
        // Once the shake ends, the camera returns exactly to its rest position, and the glitch
        // effect is left off.
        Assert.Equal(rest, shake.cameraTransform.position);
        Assert.False(shake.isShaking);
        Assert.False(glitch.enabled);

        // A plain shake after a glitch one: the glitch stays off.
        glitchStates.Clear();
        shake.DoShake(0.5f, 3, 20);
        for (int i = 0; i < 20; i++)
        {
            s.Do("frames 1");
            glitchStates.Add(glitch.enabled);
        }
        // A shake without the glitch flag never turns the glitch effect on.
        Assert.Equal(new[] { false }, glitchStates);
        s.Do("wait 0.2");
        Assert.Equal(rest, shake.cameraTransform.position);
        log.WriteLine("glitch shake: farthest " + farthest.ToString("0.00") + " from rest, glitch took both states; plain shake: glitch stayed " + glitch.enabled + "; back at " + shake.cameraTransform.position);
        Assert.Empty(Host.errors);
    }
}
