/*
 * Creates the objects, components and button wiring of each named scene when Engine.Load calls
 * Build through Engine.SceneBuilder, which Program sets. Each GameObject adds itself to
 * Engine.Objects when constructed, so building a scene is just constructing objects. Child, Label
 * and Button are the helpers; Button attaches a ButtonMessage that sends a method name to a
 * target. Game<T> builds the board, panels and footer that Battle and Practice share, and each
 * scene then adds its own buttons. Program.Press, Click and Show look up and read these names,
 * tags, tile positions and child orders, so a change here must match them.
 */
using System;
using Controllers;
using Models;
using Models.Panels;
using UnityEngine;

/// <summary>
/// Builds each scene from the project's own components, as the engine's scene files would.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Engine.Load calls this both at start-up and for a pending LoadLevel, so an unknown name
    /// throws from inside Load or Step.
    /// </summary>
    public static void Build(string name)
    {
        switch (name)
        {
            case "Title":
                var title = new GameObject("TitleController");
                title.AddComponent<TitleController>();
                // Title buttons have no parent, so they are active at once, and Program.Press
                // finds them by name.
                Button(null, "PlayButton", title, "PlayButtonClicked");
                Button(null, "PracticeButton", title, "PracticeButtonClicked");
                break;
            case "Battle":
                Battle();
                break;
            case "Practice":
                var practice = Game<PracticeController>();
                // Here StartButton is under the footer; in Battle it is under ConditionPanel.
                Button(practice.footerPanel.gameObject, "StartButton", practice.gameObject, "StartButtonClicked");
                break;
            case "GenerateProblems":
                new GameObject("GenerateProblemsController").AddComponent<GenerateProblemsController>();
                break;
            case "Learning":
                new GameObject("LearningController").AddComponent<LearningController>();
                break;
            default:
                throw new ArgumentException("No scene named " + name);
        }
    }

    static void Battle()
    {
        var battle = Game<BattleController>();
        var controller = battle.gameObject;

        // ConditionPanel starts active, so its level, side and start buttons can be pressed as
        // soon as Battle loads.
        var condition = Child(null, "ConditionPanel", true).AddComponent<ConditionPanel>();
        foreach (var name in new[] { "Level1Button", "Level2Button", "Level3Button" })
        {
            // Each level button sends LevelButtonClicked to the panel with its own object as the
            // argument. Its Sprite must be child 0, because Program.Show reads that sprite's red
            // channel and counts 1 as selected.
            var level = Button(condition.gameObject, name, condition.gameObject, "LevelButtonClicked");
            level.tag = Apps.Tag.ConditionLevelButton;
            Child(level, "Sprite", true).AddComponent<UISprite>();
        }
        foreach (var name in new[] { "BlackButton", "WhiteButton" })
        {
            var teban = Button(condition.gameObject, name, condition.gameObject, "TebanButtonClicked");
            // Side buttons are told apart by their Edge child's tag; Show lists the parent
            // button's name when the Edge sprite's alpha is 1.
            var edge = Child(teban, "Edge", true);
            edge.tag = Apps.Tag.ConditionTebanEdge;
            edge.AddComponent<UISprite>();
        }
        // Start sits in the condition panel but targets the BattleController, not the panel.
        Button(condition.gameObject, "StartButton", controller, "StartButtonClicked");
        battle.conditionPanel = condition;

        // ExplanationPanel starts inactive, so GameObject.Find cannot see its CloseButton until
        // the panel is activated.
        var explanation = Child(null, "ExplanationPanel", false).AddComponent<ExplanationPanel>();
        Button(explanation.gameObject, "CloseButton", explanation.gameObject, "CloseButtonClicked");
        battle.explanationPanel = explanation;

        // These buttons go under GameOverPanel, which Game<T> creates inactive, so they can be
        // pressed only after that panel is shown.
        Button(battle.gameOverPanel.gameObject, "LineButton", controller, "LineButtonClicked");
        Button(battle.gameOverPanel.gameObject, "TwitterButton", controller, "TwitterButtonClicked");
        Button(battle.footerPanel.gameObject, "HelpButton", controller, "HelpButtonClicked");
    }

    /// <summary>
    /// What Battle and Practice share: the controller with an AudioSource, 64 tiles, BoardPanel,
    /// GameOverPanel (closed) with its labels, and FooterPanel with UndoButton, RestartButton and
    /// PassButton, all wired to the controller.
    /// </summary>
    static T Game<T>() where T : MonoBehaviour, new()
    {
        var controller = new GameObject(typeof(T).Name);
        controller.AddComponent<AudioSource>();
        // With dynamic, one method can fill discMovedClip, boardPanel, gameOverPanel and
        // footerPanel on either controller. The names bind at run time, so a controller without
        // one of them throws a RuntimeBinderException here instead of failing to compile.
        dynamic game = controller.AddComponent<T>();
        game.discMovedClip = new AudioClip();

        for (int r = 0; r < Board.size; r++)
        {
            for (int c = 0; c < Board.size; c++)
            {
                // Every tile is top-level and named Tile. Press refuses the Tile tag, so tiles are
                // clicked only through Program.Click, which sends OnTargetTileClicked to the
                // controller with the tile's object.
                var tile = Button(null, "Tile", controller, "OnTargetTileClicked");
                tile.tag = Apps.Tag.Tile;
                tile.AddComponent<Tile>();
                // The column becomes x and the row becomes negative y. For example, row 2, column
                // 5 sits at (5, -2, 0), which Click matches and Show's sort by -y, then x, reads
                // back row by row.
                tile.transform.localPosition = new Vector3(c, -r, 0);
                // Disc is the tile's only child, so it is child 0, which Show reads.
                Child(tile, "Disc", true).AddComponent<UISprite>().spriteName = ReversiSpriteName.Empty;
            }
        }

        var board = Child(null, "BoardPanel", true).AddComponent<BoardPanel>();
        board.numBlackLabel = Label(board.gameObject, "numBlackLabel", "");
        board.numWhiteLabel = Label(board.gameObject, "numWhiteLabel", "");
        board.sentePlayerLabel = Label(board.gameObject, "sentePlayerLabel", "");
        board.gotePlayerLabel = Label(board.gameObject, "gotePlayerLabel", "");
        game.boardPanel = board;

        // Its labels are active themselves but not activeInHierarchy while this panel is inactive,
        // so Show leaves them out.
        var gameOver = Child(null, "GameOverPanel", false).AddComponent<GameOverPanel>();
        gameOver.beforeRatingLabel = Label(gameOver.gameObject, "beforeRatingLabel", "");
        gameOver.afterRatingLabel = Label(gameOver.gameObject, "afterRatingLabel", "");
        gameOver.winLabel = Label(gameOver.gameObject, "winLabel", "Win");
        gameOver.drawLabel = Label(gameOver.gameObject, "drawLabel", "Draw");
        gameOver.loseLabel = Label(gameOver.gameObject, "loseLabel", "Lose");
        game.gameOverPanel = gameOver;

        var footer = Child(null, "FooterPanel", true).AddComponent<FooterPanel>();
        // Only UndoButton and RestartButton are stored on the footer; PassButton is just wired to
        // the controller.
        footer.UndoButton = Button(footer.gameObject, "UndoButton", controller, "UndoButtonClicked");
        footer.RestartButton = Button(footer.gameObject, "RestartButton", controller, "RestartButtonClicked");
        Button(footer.gameObject, "PassButton", controller, "PassButtonClicked");
        game.footerPanel = footer;
        return (T)game;
    }

    /// <summary>
    /// Setting the parent appends to the parent's child list, so child indexes follow creation
    /// order. With a null parent, only the object's own flag decides whether it is active.
    /// </summary>
    static GameObject Child(GameObject parent, string name, bool active)
    {
        var child = new GameObject(name);
        if (parent != null)
        {
            child.transform.parent = parent.transform;
        }
        child.SetActive(active);
        return child;
    }

    static UILabel Label(GameObject parent, string name, string text)
    {
        var label = Child(parent, name, true).AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Pressing calls ButtonMessage.Press, which sends functionName, with the button's object, to
    /// every component on target that has that method.
    /// </summary>
    static GameObject Button(GameObject parent, string name, GameObject target, string functionName)
    {
        var button = Child(parent, name, true);
        var message = button.AddComponent<ButtonMessage>();
        message.target = target;
        message.functionName = functionName;
        return button;
    }
}
