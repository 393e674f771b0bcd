using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Hold-to-steer button: the car moves down while pressed and stops when released.
/// </summary>
public class CarInputDown : Button
{
     GameObject playerCar;
    Animator anim;

    public override void OnPointerDown(PointerEventData eventData)
    {
        // The player car is looked up on each press, so a car spawned after the scene starts is
        // still found.
        playerCar = GameObject.FindGameObjectWithTag("Player");
        base.OnPointerDown(eventData);
        anim = GetComponent<Animator>();
        anim.SetBool("Clicked", true);
        if (playerCar != null)
            playerCar.GetComponent<PlayerCar>().MoveCarDownPressed();
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        // Relies on the reference stored by the press, which is empty when no player car was
        // found.
        if (playerCar != null)
            playerCar.GetComponent<PlayerCar>().MoveCarDownReleased();
        anim.SetBool("Clicked", false);
    }
}
