/*
 * Checks the game's rules by calling its classes directly on the engine host, without starting the
 * program: scores and their file, attempt scoring, stars, group unlocks, the level index, the
 * free-version limit, undo, grid snapping, achievement state, overlap counting, notifications,
 * camera bounds and zoom, level blocking and screenshots. Each test builds GameObjects with Make,
 * fills inspector fields through Set and advances time with EngineHost frames or seconds. Every
 * test begins with fresh statics and an empty data folder, and FreshEngine within a test simulates
 * a new run on the same files.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Group = LevelsManager.LevelGroup;

/// <summary>The rules the jobs rest on, driven on the engine stand-in without the start.</summary>
public class RulesTests : EngineTest
{
    string ScoresFile => DataFile(ScoreManager.SCORES_FILENAME);
    /// <summary>
    /// The level index sits under StreamingAssets, which FreshEngine creates in the data folder.
    /// </summary>
    string IndexFile => DataFile("StreamingAssets/" + LevelIndexManager.INDEX_RELATIVE_PATH);

    /// <summary>
    /// Passes when the two points lie within 0.001 of each other, so float rounding in the camera
    /// and snap maths does not fail a test.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 1e-3f, $"expected {expected}, got {actual}");
    }

    /// <summary>
    /// Invokes a public or non-public instance method by name, used below for OnTriggerExit2D; two
    /// overloads of one name would make GetMethod throw AmbiguousMatchException.
    /// </summary>
    static void Call(object target, string method, params object[] args) =>
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);

    static Placeable Piece(string name, Transform parent = null)
    {
        var p = Make<Placeable>(name, parent);
        // Every piece gets the same kind; Set parses the string into an enum when the field is
        // one.
        Set(p, "placeableName", "AttractorBig");
        return p;
    }

    [Fact]
    public void BestScoresAreWrittenToTheScoresFile()
    {
        ScoreManager.ReloadScores();
        Assert.False(ScoreManager.HasScore("A"));
        Assert.Equal(0f, ScoreManager.GetScore("A"));
        // A score of 0 is no best, so nothing is recorded and no file is written.
        Assert.False(ScoreManager.SubmitScoreIfBest("A", 0f));
        Assert.False(File.Exists(ScoresFile));

        Assert.True(ScoreManager.SubmitScoreIfBest("A", 0.5f));
        Assert.True(ScoreManager.SubmitScoreIfBest("B", 1234.5f));
        // Scores are written with two decimals under the invariant culture EngineTest sets; 0.5
        // comes out as .50, with no leading zero.
        Assert.Equal("A*.50\nB*1234.50\n", File.ReadAllText(ScoresFile));

        // An equal score is no best: only a strictly higher one replaces the entry, and the whole
        // file is then rewritten.
        Assert.False(ScoreManager.SubmitScoreIfBest("B", 1234.5f));
        Assert.False(ScoreManager.SubmitScoreIfBest("B", 100f));
        Assert.True(ScoreManager.SubmitScoreIfBest("A", 2f));
        Assert.Equal("A*2.00\nB*1234.50\n", File.ReadAllText(ScoresFile));
    }

    [Fact]
    public void ScoresAreReadFromTheFileBeforeEachSubmission_BadLinesSkipped()
    {
        // Lines with no separator, an unparsable score or no text are skipped; the rest still
        // load, and .50 parses to 0.5.
        File.WriteAllText(ScoresFile, "A*300.00\nno separator\nB*abc\n\nC*.50\n");
        ScoreManager.ReloadScores();
        Assert.Equal(300f, ScoreManager.GetScore("A"));
        Assert.False(ScoreManager.HasScore("B"));
        Assert.Equal(0.5f, ScoreManager.GetScore("C"));

        File.WriteAllText(ScoresFile, "A*900.00\n");
        // The file is read again before the submission: 500 loses to the 900 written outside the
        // manager, and C is gone because the table now holds only the file's entries.
        Assert.False(ScoreManager.SubmitScoreIfBest("A", 500f));
        Assert.False(ScoreManager.HasScore("C"));

        File.Delete(ScoresFile);
        ScoreManager.ReloadScores();
        Assert.False(ScoreManager.HasScore("A"));
    }

    [Fact]
    public void AttemptScore_PiecesGivenMinusPiecesUsedPlusFlightTime()
    {
        var level = Make<Level>("Level");
        Placeable[] pieces = { Piece("P0", level.transform), Piece("P1", level.transform), Piece("P2", level.transform) };
        EngineHost.RunFrame();
        ScoreManager.StartNewAttempt(level);
        // Placing one of the three pieces leaves two unused, as the statistics below report.
        pieces[0].SetPositionAndVisibility(Vector2.zero, true);

        ScoreManager.ProjectileLaunched();
        EngineHost.RunSeconds(2.5f);
        ScoreManager.ProjectilesLanded();
        ScoreManager.GetFinishedAttemptStatistics(out int left, out float flight);
        Assert.Equal(2, left);
        Assert.InRange(flight, 2.45f, 2.55f);
        // Each piece given adds 750, each placed takes 750 and each second of flight adds 400: a
        // 2.5 s flight gives 2250 − 750 + 1000 = 2500, checked against the measured flight.
        Assert.Equal(3 * 750f - 750f + 400f * flight, ScoreManager.GetFinishedAttemptScore(), 1);

        // Stopped without a launch: no flight time, no score.
        ScoreManager.StartNewAttempt(level);
        ScoreManager.ProjectileCrashed(true);
        Assert.Equal(0f, ScoreManager.GetFinishedAttemptScore());
    }

    [Fact]
    public void StarThresholdsAreInclusive_NegativeThresholdIgnored()
    {
        var level = Make<Level>("Level");
        level.SetScoreForStars(1, 10);
        level.SetScoreForStars(2, 20);
        level.SetScoreForStars(3, 30);
        // A negative threshold is refused, so star two keeps 20.
        level.SetScoreForStars(2, -5);
        Assert.Equal(20f, level.GetScoreForStars(2));
        // Each threshold is reached at its exact value: 10 earns one star, 9.99 none, and every
        // score from 30 up earns three.
        Assert.Equal(new[] { 0, 1, 1, 2, 2, 3, 3 },
            new[] { 9.99f, 10f, 19.99f, 20f, 29.99f, 30f, 1e6f }.Select(level.GetStarsForScore));
    }

    [Fact]
    public void GroupsUnlockWhenEveryLevelOfEachEarlierGroupHasAScore()
    {
        LevelAsset("T1", 0);
        LevelAsset("T2", 1);
        LevelAsset("G1", 2, Group.Group1);
        LevelAsset("G2", 3, Group.Group2);
        LevelIndexManager.RebuildIndexFile();
        var levels = Make<LevelsManager>("LevelsManager");
        bool[] Unlocked() => new[] { Group.Tutorials, Group.Group1, Group.Group2, Group.Group3 }.Select(levels.GroupUnlocked).ToArray();

        // Tutorials are open from the start; each later group needs a score on every level of
        // every group before it.
        Assert.Equal(new[] { true, false, false, false }, Unlocked());
        ScoreManager.SubmitScoreIfBest("T1", 10);
        ScoreManager.SubmitScoreIfBest("G1", 10);
        // G1's score alone does not open Group1, because T2 still has none.
        Assert.Equal(new[] { true, false, false, false }, Unlocked());
        ScoreManager.SubmitScoreIfBest("T2", 10);
        // T2 completes the tutorials while G1 is already scored, so Group1 and Group2 open
        // together; Group3 still waits for G2.
        Assert.Equal(new[] { true, true, true, false }, Unlocked());
        ScoreManager.SubmitScoreIfBest("G2", 10);
        Assert.Equal(new[] { true, true, true, true }, Unlocked());
    }

    [Fact]
    public void LevelIndexFileListsTheLevelPrefabsInOrdinalOrder()
    {
        LevelAsset("Third", 7);
        LevelAsset("First", -2);
        LevelAsset("Second", 3);
        LevelIndexManager.RebuildIndexFile();
        // Ordinals −2, 3 and 7 set the order whatever order the assets were made in, and each name
        // ends with a newline.
        Assert.Equal("First\nSecond\nThird\n", File.ReadAllText(IndexFile));

        Assert.True(LevelIndexManager.TryLoadIndexFile(out LevelIndex index));
        Assert.Equal(3, index.Count);
        // Indices are zero-based file positions; an unknown name gives −1, and an index outside 0
        // to Count − 1 gives null.
        Assert.Equal(2, index.GetIndexForLevel("Third"));
        Assert.Equal(-1, index.GetIndexForLevel("Fourth"));
        Assert.Null(index.GetLevelForIndex(3));
        Assert.Null(index.GetLevelForIndex(-1));
        // On the last level, the next level's name is its own.
        var loader = Make<LevelLoader>("Loader");
        Set(loader, "levelContainer", new GameObject("Levels").transform);
        loader.Init();
        loader.LoadLevel(2);
        Assert.Equal("Third", loader.GetNextLevelName());

        // Blank lines are skipped, and a final name without a newline still counts, leaving A at 0
        // and B at 1.
        File.WriteAllText(IndexFile, "\n\nA\n\nB");
        Assert.True(LevelIndexManager.TryLoadIndexFile(out index));
        Assert.Equal("B", index.GetLevelForIndex(1));
        Assert.Equal(2, index.Count);

        File.WriteAllText(IndexFile, "");
        // An empty file fails the load but still hands back an empty index, not null, so Count can
        // be read.
        Assert.False(LevelIndexManager.TryLoadIndexFile(out index));
        Assert.Equal(0, index.Count);
    }

    [Fact]
    public void FreeVersionOffersTheFirst21Levels()
    {
        // Indices start at 0, so 0 to 20 are the 21 free levels and index 21, the 22nd level, is
        // not.
        Assert.True(LevelVersionAccess.LevelIsAvailable(0));
        Assert.True(LevelVersionAccess.LevelIsAvailable(20));
        Assert.False(LevelVersionAccess.LevelIsAvailable(21));
    }

    [Fact]
    public void UndoStepsBackThroughAtMost30Drags()
    {
        Placeable p = Piece("P");
        var history = new CommandsHistoryManager(30, null, null);
        // Undo with nothing recorded leaves everything as it was.
        history.Undo();
        p.SetPositionAndVisibility(Vector2.zero, true);
        // 31 drags move the piece to x = 1, 2, up to 31, each MouseDown–MouseUp pair recording one
        // step.
        for (int i = 1; i <= 31; i++)
        {
            history.MouseDown(p);
            p.SetPositionAndVisibility(new Vector2(i, 0), true);
            history.MouseUp();
        }
        // A touch that ends up on no piece records nothing.
        history.MouseDown(p);
        history.MouseDown(null);
        history.MouseUp();

        history.Undo();
        // One Undo reverts only the last drag, 31 back to 30, so the touch that ended on no piece
        // added no step.
        Assert.Equal(new Vector2(30, 0), p.GetPosition());
        for (int i = 0; i < 29; i++)
            history.Undo();
        // Thirty undos in all reach x = 1: the oldest drag, from 0 to 1, was dropped when the 31st
        // step was recorded, so a further Undo leaves the piece there, still active.
        Assert.Equal(new Vector2(1, 0), p.GetPosition());
        history.Undo();
        Assert.Equal(new Vector2(1, 0), p.GetPosition());
        Assert.True(p.IsActive);
    }

    [Fact]
    public void GridSnapRoundsToTheNearestCellAndAccumulatesSmallMoves()
    {
        // Cells 0.2 wide, shifted 0.05 in x: grid x values are 0.05 + 0.2k and y values 0.2k.
        var snap = new GridSnap(0.2f, new Vector3(0.05f, 0, 0));
        // 0.34 lies 0.09 from 0.25 and 0.11 from 0.45, and −0.29 lies 0.09 from −0.2; the next
        // call's points, 0.02 further out, go to 0.45 and −0.4.
        Near(new Vector3(0.25f, -0.2f, 0), snap.SetInitialPosition(new Vector3(0.34f, -0.29f, 0)));
        Near(new Vector3(0.45f, -0.4f, 0), snap.SetInitialPosition(new Vector3(0.36f, -0.31f, 0)));

        snap.SetInitialPosition(new Vector3(0.05f, 0, 0));
        // Moves add to the unsnapped position: 0.09 and 0.13 still round to 0.05, while 0.17 lies
        // nearer 0.25, so small steps are not lost to rounding.
        Near(new Vector3(0.05f, 0, 0), snap.TranslatePosition(new Vector3(0.04f, 0, 0)));
        Near(new Vector3(0.05f, 0, 0), snap.TranslatePosition(new Vector3(0.04f, 0, 0)));
        Near(new Vector3(0.25f, 0, 0), snap.TranslatePosition(new Vector3(0.04f, 0, 0)));
    }

    /// <summary>
    /// Builds an achievement from its two ids and loads its state from the file at once.
    /// </summary>
    Achievement AchievementWithId(string id)
    {
        var a = Make<Achievement>("Achievement " + id);
        Set(a, "androidID", id);
        Set(a, "iosID", "");
        a.LoadFromDisk();
        return a;
    }

    [Fact]
    public void AchievementStatesAreKeptInTheirFile_BadLinesSkipped()
    {
        string file = DataFile("astate.sav");
        // aa is valid; bb has too few fields; cc's "yes" is no boolean, so the whole line is
        // dropped despite its True; the empty line is skipped; dd's extra field is ignored.
        File.WriteAllText(file, "aa True False\nbb\ncc yes True\n\ndd False True extra\n");
        Achievement aa = AchievementWithId("aa"), bb = AchievementWithId("bb"), cc = AchievementWithId("cc"), dd = AchievementWithId("dd");
        Assert.Equal((true, false), (aa.Unlocked, aa.Reported));
        Assert.Equal((false, false), (bb.Unlocked, bb.Reported));
        Assert.Equal((false, false), (cc.Unlocked, cc.Reported));
        Assert.Equal((false, true), (dd.Unlocked, dd.Reported));
        // An achievement with no line loads as locked and unreported.
        AchievementStateSerializer.Singleton.LoadState(null, out bool unlocked, out bool reported);
        Assert.False(unlocked || reported);

        Set(bb, "scoreToUnlock", 100f);
        Assert.False(bb.UnlockAchievementWithScore(99f));
        // The threshold is inclusive: 99 fails, 100 unlocks, and 200 returns false because the
        // achievement is already unlocked.
        Assert.True(bb.UnlockAchievementWithScore(100f));
        Assert.False(bb.UnlockAchievementWithScore(200f));
        // Once a frame has run the file holds three lines: aa and dd as before, bb unlocked, and
        // no cc.
        EngineHost.RunFrame();
        string[] lines = File.ReadAllLines(file);
        Assert.Equal(3, lines.Length);
        Assert.Contains("aa True False", lines);
        Assert.Contains("dd False True", lines);
        Assert.Contains(lines, l => l.StartsWith("bb True "));

        // A new run on the same folder reads bb back as unlocked.
        FreshEngine();
        Assert.True(AchievementWithId("bb").Unlocked);
    }

    [Fact]
    public void OverlapCountsEachObstacleUntilItLeaves_IgnoringFlyingShipsDebrisAndPieces()
    {
        Transform level = new GameObject("Level").transform;
        Collider2D Solid(string name, string tag = "Untagged", Transform parent = null)
        {
            var c = Make<CircleCollider2D>(name, parent ? parent : level);
            c.gameObject.tag = tag;
            return c;
        }
        PlaceableOverlap Overlap(Placeable owner)
        {
            var o = Make<PlaceableOverlap>("Overlap", owner.transform);
            o.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
            return o;
        }
        Placeable a = Piece("A", level), b = Piece("B", level);
        a.gameObject.tag = "Placeable";
        var mark = new GameObject("Error");
        mark.transform.SetParent(a.transform, false);
        PlaceableOverlap oa = BuildOverlapWithMark(a, mark), ob = Overlap(b);
        var statuses = new List<bool>();
        // The list gets the status passed with each event, so the sequence below shows every
        // event, not only changes.
        oa.OnOverlapStatusChanged += statuses.Add;

        // The moon is a root object, with no parent.
        Collider2D planet = Solid("Planet"), moon = Make<CircleCollider2D>("Moon");
        Collider2D flying = Solid("Ship", "Player"), resting = Solid("Ship2", "Player");
        flying.gameObject.AddComponent<Rigidbody2D>().isKinematic = false;
        resting.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
        // None of these counts: a ship on a non-kinematic body, debris, the selectable area, the
        // piece's own collider and anything tagged Placeable; b's overlap object is untagged, so
        // it counts further down.
        foreach (Collider2D ignored in new[] { flying, Solid("Debris", "Debris"), Solid("Area", "SelectableArea"), a.gameObject.AddComponent<CircleCollider2D>(), Solid("Body", "Placeable") })
            oa.OnTriggerEnter2D(ignored);
        Assert.False(oa.IsOverlapping);

        oa.OnTriggerEnter2D(planet);
        oa.OnTriggerEnter2D(moon);
        Assert.True(mark.activeSelf);
        Call(oa, "OnTriggerExit2D", planet);
        // With the moon still inside the count is 1, so the piece still overlaps.
        Assert.True(oa.IsOverlapping);
        Call(oa, "OnTriggerExit2D", moon);
        Assert.False(oa.IsOverlapping);
        Assert.False(mark.activeSelf);
        // An exit with nothing inside keeps the count at 0; at −1 the resting ship's entry would
        // not make the piece overlap again.
        Call(oa, "OnTriggerExit2D", moon);
        oa.OnTriggerEnter2D(resting);
        Assert.True(oa.IsOverlapping);
        // One event per counted enter or exit, carrying the status after it: planet in, moon in,
        // planet out, moon out, extra moon out, resting ship in.
        Assert.Equal(new[] { true, true, true, false, false, true }, statuses);

        // Two pieces over each other: resetting one releases the other's count too.
        Call(oa, "OnTriggerExit2D", resting);
        oa.OnTriggerEnter2D(ob.GetComponent<Collider2D>());
        ob.OnTriggerEnter2D(oa.GetComponent<Collider2D>());
        Assert.True(ob.IsOverlapping);
        Assert.True(mark.activeSelf);
        oa.Reset();
        Assert.False(oa.IsOverlapping);
        Assert.False(mark.activeSelf);
        Assert.False(ob.IsOverlapping);
    }

    /// <summary>
    /// Used only for piece A, whose mark the test checks; B's overlap comes from the local Overlap
    /// helper without one.
    /// </summary>
    static PlaceableOverlap BuildOverlapWithMark(Placeable owner, GameObject mark)
    {
        // The inspector sets the error mark before Awake, so the overlap object is built inactive.
        var go = new GameObject("Overlap");
        go.SetActive(false);
        go.transform.SetParent(owner.transform, false);
        go.AddComponent<CircleCollider2D>().isTrigger = true;
        var o = go.AddComponent<PlaceableOverlap>();
        Set(o, "image", mark);
        go.SetActive(true);
        return o;
    }

    /// <summary>
    /// Counts every message handed to it; its tag is always "t".
    /// </summary>
    class Probe : Receiver
    {
        public int Received;
        public override void OnMessageReceived(Message m) => Received++;
        public override void SetTag(string newTag) { }
        public override string GetTag() => "t";
    }

    [Fact]
    public void NotificationsReachEachLiveReceiverOfTheirTagOnce()
    {
        bool Post() => NotificationSystem.PostMessage(new Message { tag = "t", message = "m" });
        Probe[] r = { Make<Probe>("R0"), Make<Probe>("R1"), Make<Probe>("R2") };
        // With no receivers registered, the post reports no delivery.
        Assert.False(Post());
        foreach (Probe p in r)
        {
            NotificationSystem.RegisterReceiver(p, "t");
            NotificationSystem.RegisterReceiver(p, "t");
        }
        NotificationSystem.RegisterReceiver(null, "t");
        NotificationSystem.RegisterReceiver(r[0], "");
        Assert.True(Post());
        // Registering a probe twice still delivers once, and the null and empty-tag registrations
        // add nothing to a post on "t".
        Assert.Equal(new[] { 1, 1, 1 }, r.Select(p => p.Received));

        NotificationSystem.UnregisterReceiver(r[0], "t");
        Object.DestroyImmediate(r[1].gameObject);
        // Unregistered r0 and destroyed r1 are passed over; only r2 receives, and the post still
        // counts as delivered.
        Assert.True(Post());
        Assert.Equal(1, r[0].Received);
        Assert.Equal(2, r[2].Received);

        Object.DestroyImmediate(r[2].gameObject);
        // With the last live receiver destroyed, the post reports no delivery.
        Assert.False(Post());
    }

    [Fact]
    public void CameraStaysInsideThePaddedBoundingBox_ZoomingScalesTheFollowDistance()
    {
        var cam = Make<Camera>("Main Camera");
        cam.gameObject.tag = "MainCamera";
        cam.orthographicSize = 3;
        // Built inactive, so each Awake finds the other, as in a loaded scene.
        cam.gameObject.SetActive(false);
        var zoom = cam.gameObject.AddComponent<CameraZoom>();
        Set(zoom, "minCameraSize", 2f);
        Set(zoom, "zoomAnimationSpeed", 2f);
        var move = cam.gameObject.AddComponent<CameraMovement>();
        move.upperDistanceBound = 3;
        cam.gameObject.SetActive(true);
        var box = new GameObject("BoundingBox");
        box.transform.localScale = new Vector3(20, 10, 1);
        Vector3 BoundFrom(float x, float y)
        {
            cam.transform.position = new Vector3(x, y, -10);
            move.BoundCamera();
            return cam.transform.position;
        }

        move.SetBoundingBox(null);
        // With no bounding box the camera keeps any position.
        Near(new Vector3(100, 100, -10), BoundFrom(100, 100));

        // The box padded by 1 is 22 x 12; the view is 6 high, less 9% for the bottom panel.
        move.SetBoundingBox(box);
        // halfWidth is 3 × 1280 / 720 ≈ 5.33, and the panel is 0.54.
        float halfWidth = 3 * cam.aspect, panel = 6 * 0.09f;
        // The padded box's half extents are 11 and 6: x clamps to 11 − 5.33 ≈ 5.67 and y to 6 − 3
        // = 3, while the lowest y drops by the panel to −3 − 0.54 = −3.54.
        Near(new Vector3(11 - halfWidth, 3, -10), BoundFrom(100, 100));
        Near(new Vector3(halfWidth - 11, -3 - panel, -10), BoundFrom(-100, -100));
        Near(new Vector3(1, -1, -10), BoundFrom(1, -1));
        // The widest zoom shows the box's half width, plus 30%.
        Assert.Equal(11 / cam.aspect * 1.3f, Get<float>(zoom, "maxCameraSize"), 3);

        // A box smaller than the view centres the camera on it.
        box.transform.localScale = new Vector3(2, 2, 1);
        move.SetBoundingBox(box);
        // The 4 × 4 padded box is smaller than the view, so x goes to 0 and y to −0.27, half the
        // panel.
        Near(new Vector3(0, -panel / 2, -10), BoundFrom(3, 3));

        // The follow distance, 3 at size 3, goes with the size zoomed to; a stopped zoom lets the next run.
        box.transform.localScale = new Vector3(20, 10, 1);
        move.SetBoundingBox(box);
        EngineHost.RunFrame();
        zoom.ZoomIn();
        // At 3 to 3 the distance equals the target size, set before any frame runs: 2 on ZoomIn,
        // about 8.04 on ZoomOut.
        Assert.Equal(2f, move.upperDistanceBound, 3);
        zoom.ZoomOut();
        Assert.Equal(11 / cam.aspect * 1.3f, move.upperDistanceBound, 3);
        zoom.StopZooming();
        zoom.ZoomIn();
        EngineHost.RunFrames(300);
        // 300 frames carry the restarted zoom all the way to the minimum size.
        Assert.Equal(2f, cam.orthographicSize, 3);
    }

    [Fact]
    public void LevelBlockerEnablesListedLevelsByItsKeysAndCondition()
    {
        var blocker = Make<LevelBlocker>("Blocker");
        Set(blocker, "levelNames", new[] { "L" });
        Set(blocker, "playerPrefKeys", new[] { "k1", "k2" });
        string[] conditions = { "AllKeysExist", "AtLeastOneKeyExists", "NoneOfTheKeysExist", "AtLeastOnKeyDoesNotExist" };
        bool[] Enabled(string effect)
        {
            Set(blocker, "effectOnLevels", effect);
            // Gives L's result under each key condition, in the order of conditions.
            return conditions.Select(c => { Set(blocker, "keyCondition", c); return blocker.LevelEnabled("L"); }).ToArray();
        }

        PlayerPrefs.SetInt("k1", 1);
        // A level not in levelNames is enabled whatever the keys.
        Assert.True(blocker.LevelEnabled("Other"));
        // With only k1: all keys exist fails, at least one exists holds, none exist fails, at
        // least one missing holds; the enable effect returns these and the disable effect their
        // opposites.
        Assert.Equal(new[] { false, true, false, true }, Enabled("EnableLevelsOnKeyConditionMet"));
        Assert.Equal(new[] { true, false, true, false }, Enabled("DisableLevelsOnKeyConditionMet"));
        PlayerPrefs.DeleteKey("k1");
        // With neither key only the two missing-key conditions hold; with both keys only the two
        // existence conditions hold.
        Assert.Equal(new[] { false, false, true, true }, Enabled("EnableLevelsOnKeyConditionMet"));
        PlayerPrefs.SetInt("k2", 1);
        PlayerPrefs.SetInt("k1", 1);
        Assert.Equal(new[] { true, true, false, false }, Enabled("EnableLevelsOnKeyConditionMet"));
    }

    [Fact]
    public void CaptureScreenshotWritesAPngFile()
    {
        UsefulCoroutines.CaptureScreenshot(1);
        EngineHost.RunFrame();
        // Every folder under the data path is searched for a name ending in scrshot.png, and
        // Single requires exactly one match.
        string file = Directory.GetFiles(Data, "*scrshot.png", SearchOption.AllDirectories).Single();
        // These are the first four bytes of the PNG signature.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(file).Take(4));
    }
}
