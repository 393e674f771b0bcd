/*
 * Plays the configured Animator state whenever the object becomes enabled. On first activation,
 * both OnEnable and Start call it.
 */
using UnityEngine;

public class EnableAnimations : MonoBehaviour
{
    [SerializeField] private string animationName;
    [SerializeField] private Animator animator;

    void OnEnable()
    {
        Init();
    }

    void Start()
    {
        Init();
    }

    private void Init()
    {
        animator.Play(animationName);
    }
}
