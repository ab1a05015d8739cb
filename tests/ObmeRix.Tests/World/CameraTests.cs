using System.Collections.Generic;
using ObmeRix;
using ObmeRix.Data;
using ObmeRix.ProCamera;
using ObmeRix.UI;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    // jobs-world §4: the camera (XCameraManager, XMainCamera on the ProCamera2D stand-in).
    public class CameraTests : WorldTest
    {
        // The stage sets the camera's size and smoothness from its asset, and the camera follows the player
        // (the stage asks for it) wherever he goes.
        [Fact]
        public void StageCameraFollowsThePlayer()
        {
            Enter();
            XMainCamera camera = XMainCamera.Instance;
            StageAssetData data = AssetManager.GetCurrentStageAsset().Data;
            Assert.Equal(data.CameraSize, camera.MyCamera.orthographicSize);
            // The horizontal follow smoothness is taken from the asset's x component.
            Assert.Equal(data.CameraSmoothness.x, camera.MyProCamera.HorizontalFollowSmoothness);
            Assert.Same(Player.transform, Assert.Single(camera.MyProCamera.CameraTargets).TargetTransform);

            // The player moves 6 units right; 300 frames let the smoothed follow settle, checked
            // to one decimal place.
            Player.position += new Vector3(6f, 0f, 0f);
            Step(300);
            Assert.Equal(Player.position.x, camera.position.x, 1);
        }

        // A custom boundaries trigger entered (as a battle sets it) keeps the camera inside, whatever it follows;
        // the reward zoom trigger zooms the camera in and ResetZoom gives the trigger its first settings back.
        [Fact]
        public void CameraTriggersBoundAndZoomTheCamera()
        {
            Enter();
            XMainCamera camera = XMainCamera.Instance;
            float size = camera.MyCamera.orthographicSize;
            // Only the right boundary is on, at x = -10.
            XCameraManager.Instance.SetBoundaries(new CameraBoundaryInfo { UseCameraBoundaries = true, UseRightBoundary = true, RightBoundary = -10f });
            Step(300);
            // orthographicSize is half the view's height, so the right edge is x + size × aspect;
            // with size 5 and aspect 16/9 the centre must sit at or below -18.89.
            Assert.True(camera.position.x + size * camera.MyCamera.aspect <= -10f + 0.01f);

            // A zoom of 2 halves the orthographic size, so a size of 5 becomes 2.5.
            XCameraManager.Instance.SetZoom(2f, 0f);
            XCameraManager.Instance.ExternEnteredRewardZoomTrigger();
            Step(60);
            Assert.Equal(size / 2f, camera.MyCamera.orthographicSize, 2);
            XCameraManager.Instance.ResetZoom();
            // ResetZoom puts back the trigger's first target zoom of 1.5, not the 2 set above.
            Assert.Equal(1.5f, camera.CameraTriggerZoom.TargetZoom);
        }

        // A shake moves the camera off the point it follows for the preset's time, then it comes back; with the
        // camera shake option off nothing moves.
        [Fact]
        public void ShakeMovesTheCameraOnlyWithTheOptionOn()
        {
            Enter();
            XMainCamera camera = XMainCamera.Instance;
            // The camera is first given time to settle on the player, so that the rest position
            // has nothing of the entering move.
            Step(300);
            Vector3 rest = camera.position;

            GameApp.data.setting.SetCameraShake(true);
            XCameraManager.Instance.Shake(CameraShakePro.ShakeNames.PlayerCharacterDamagedShake);
            Step(3);
            Assert.True(Vector3.Distance(rest, camera.position) > 0.01f);
            // By now the preset's shake is over and the camera is back within 0.01 of its rest.
            Step(60);
            Assert.True(Vector3.Distance(rest, camera.position) < 0.01f);

            GameApp.data.setting.SetCameraShake(false);
            XCameraManager.Instance.Shake(CameraShakePro.ShakeNames.PlayerCharacterDamagedShake);
            Step(3);
            Assert.True(Vector3.Distance(rest, camera.position) < 0.01f);
        }

        // A cinematic (here a stage's CinematicController) hides the HUD, draws the letterbox in after its delay
        // and out at its end, then shows the HUD again.
        [Fact]
        public void CinematicDrawsTheLetterboxAndHidesTheHUD()
        {
            CinematicController controller = Enter<CinematicController>("Prefabs/Cinematics/CinematicController");
            // The listener records the HUD events in the order they arrive.
            List<GlobalEventType> hud = Listen(GlobalEventType.UI_DISAPPEAR_HUD, GlobalEventType.UI_APPEAR_HUD);
            RectTransform letterbox = XMainCamera.Instance.uiCinematicsLetterBox.LetterBoxs[0].rectTransform;

            controller.StartCinematic();
            // The HUD is hidden as soon as the cinematic starts, with no frame stepped.
            Assert.Equal(new[] { GlobalEventType.UI_DISAPPEAR_HUD }, hud);
            // After 90 frames the letterbox is fully drawn in, 180 high; 75 frames later it is
            // drawn out again.
            Step(90);
            Assert.Equal(180f, letterbox.sizeDelta.y, 1);
            Step(75);
            Assert.Equal(0f, letterbox.sizeDelta.y, 1);
            Assert.Equal(new[] { GlobalEventType.UI_DISAPPEAR_HUD, GlobalEventType.UI_APPEAR_HUD }, hud);
        }
    }
}
