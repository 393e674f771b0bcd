/*
 * Builds five small scene components on inactive objects with their scene fields set, activates
 * them, advances engine time and then checks animator state, positions, scroll offset and active
 * flags. Animated is the shared setup for the two animation starters; it adds the Animator before
 * activation.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The small scene components: animation starters, a mover, a scroll clamp and a self-hider.
/// </summary>
public class ComponentTests : EngineTest
{
    /// <summary>
    /// Returns the Animator rather than the script, since every check on the animation starters
    /// reads currentState or stateTime.
    /// </summary>
    static Animator Animated<T>(params (string field, object value)[] fields) where T : MonoBehaviour
    {
        T script = Build<T>(typeof(T).Name, fields);
        Animator animator = script.gameObject.AddComponent<Animator>();
        // Only EnableAnimations gets its Animator through a field; ReplayTraffic gets nothing set
        // here and is checked only through the Animator on its own object.
        if (script is EnableAnimations) Engine.Set(script, "animator", animator);
        script.gameObject.SetActive(true);
        return animator;
    }

    [Fact]
    public void AnimationsPlayOnEnableAndTrafficReplaysEachInterval()
    {
        Animator pulse = Animated<EnableAnimations>(("animationName", "Pulse"));
        Animator traffic = Animated<ReplayTraffic>(("animationClipName", "Drive"), ("replayInterval", 1f));
        Assert.Equal("Pulse", pulse.currentState);
        // With a replay interval of 1 s, 2.5 s of running leaves Drive about 0.5 s into its latest
        // restart, hence the 0.4 to 0.55 range.
        Engine.Run(2.5f);
        Assert.Equal("Drive", traffic.currentState);
        Assert.InRange(traffic.stateTime, 0.4f, 0.55f);

        // Re-enabling must restart Pulse at time 0, not resume from where it was disabled.
        pulse.gameObject.SetActive(false);
        Engine.Run(0.5f);
        pulse.gameObject.SetActive(true);
        Assert.Equal(0f, pulse.stateTime);
    }

    [Fact]
    public void ObjectMovesOnceScrollStaysInBoundsAndAnimationEventHides()
    {
        GameObject from = new GameObject("Point1"), to = new GameObject("Point2");
        to.transform.position = new Vector3(4f, 2f);
        MoveObject mover = Build<MoveObject>("Mover", ("point1", from.transform), ("point2", to.transform));
        mover.gameObject.SetActive(true);

        ScrollRect scroll = new GameObject("Scroll").AddComponent<ScrollRect>();
        scroll.content = (RectTransform)new GameObject("Content").transform;
        RestrictedScrolling clamp = Build<RestrictedScrolling>("Clamp", ("scrollRect", scroll), ("minBounds", new Vector2(-100f, 0f)), ("maxBounds", new Vector2(0f, 50f)));
        clamp.gameObject.SetActive(true);
        scroll.content.anchoredPosition = new Vector2(40f, -20f);

        // The mover goes from (0,0) to (4,2). Being halfway at 0.25 s fits a 0.5 s move, and at
        // 0.75 s it rests at point2. The content at (40,-20) is clamped to x in [-100,0] and y in
        // [0,50], giving (0,0).
        Engine.Run(0.25f);
        Assert.Equal(new Vector3(2f, 1f), mover.transform.position);
        Assert.Equal(Vector2.zero, scroll.content.anchoredPosition);
        Engine.Run(0.5f);
        Assert.Equal(new Vector3(4f, 2f), mover.transform.position);

        GameObject hint = new GameObject("Hint");
        hint.AddComponent<DisableObject>();
        // The method is reached by message, the way an animation event reaches it, and it hides
        // the object it sits on.
        hint.SendMessage("DisableObjectAfterUse");
        Assert.False(hint.activeSelf);
    }
}
