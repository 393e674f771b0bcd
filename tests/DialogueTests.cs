using TMPro;
using UnityEngine;
using Xunit;

public class DialogueTests : EngineTest
{
    [Fact]
    public void ShowDialogueStopsTimeThenHidesTheBoxAndResumes()
    {
        GameObject box = new GameObject("DialogueBox");
        Animator animator = box.AddComponent<Animator>();
        DialogueManager manager = Build<DialogueManager>("DialogueManager",
            ("dialogueBox", box), ("dialogueText", Text<TextMeshProUGUI>("DialogueText")),
            ("dialogueBoxAnimator", animator), ("displayDuration", 2f));
        manager.gameObject.SetActive(true);
        Engine.Tick(1f / 60f);

        manager.ShowDialogue("Hold the button to change lanes");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Hold the button to change lanes", manager.dialogueText.text);

        Engine.Run(1.9f);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(box.activeSelf);

        Engine.Run(0.2f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains("Exit", animator.triggers);

        Engine.Run(1.1f);
        Assert.False(box.activeSelf);
    }
}
