using UnityEngine;
using UnityEngine.SceneManagement;
using static SceneHelpers;

/// <summary>
/// Builds the parts of the Game scene that the scripts use: the in-game UI, the drone and its
/// menu, the cow-ball drone, the goal effect and the ball's helpers. No match is played.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Builds the scene Unity has just loaded: Game, or Main again.
    /// </summary>
    public static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == "Game")
        {
            Build();
        }
        else if (scene.name == "Main")
        {
            MainScene.Build();
        }
    }

    /// <summary>
    /// Builds the Game scene (inactive), sets the serialized fields, then activates it.
    /// </summary>
    private static void Build()
    {
        GameObject ui = Root("GameCanvas");
        GameUI gameUI = ui.AddComponent<GameUI>();
        Button(ui, "PauseButton", gameUI, "OnClickPause");
        Button(ui, "TutorialButton", gameUI, "OnTutorialButtonClick");
        GameObject pause = Make(ui, "PausePanel");
        Button(pause, "ResumeButton", gameUI, "OnClickResume");
        pause.SetActive(false);

        DroneCowBall drone = Add<DroneCowBall>(ui, "Drone");
        Button(ui, "DroneButton", drone, "Show");
        GameObject tutorial = Make(ui, "Tutorial");
        Label(tutorial, "Text", "Collect the cow ball with the drone!");
        Button(tutorial, "GotItButton", drone, "HideTutorial");
        tutorial.SetActive(false);
        Set(gameUI, "_tutorial", tutorial, "_pausePanel", pause);
        DroneMenuHandler droneMenu = Add<DroneMenuHandler>(ui, "DroneMenu");
        Set(droneMenu, "_menuItems", new[]
        {
            Button(droneMenu.gameObject, "UseCowBallButton", drone, "UseCowBall").gameObject,
            Label(droneMenu.gameObject, "CowBallCount", "1").gameObject,
        });

        GameObject arena = Root("Arena");
        Make(arena, "Goal", typeof(NewGoalEffect));
        Make(arena, "Goal/GoalExplosion", typeof(ParticleSystem)).SetActive(false);
        GameObject ball = Make(arena, "Ball", typeof(TrailRenderer), typeof(ParticleSetup), typeof(NoRotation));
        DistanceMover shadow = Add<DistanceMover>(arena, "BallShadow");
        shadow.target = ball;
        shadow.anchor = new Vector2(0, -40);
        shadow.targetAnchor = new Vector2(0, -100);

        ui.SetActive(true);
        arena.SetActive(true);
    }
}
