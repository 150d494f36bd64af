/*
 * Turns a menu label red while the pointer hovers over it and back to white when it leaves.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class MenuButton : MonoBehaviour,  IPointerEnterHandler, IPointerExitHandler
{
    public Text theText;



   public void OnPointerEnter(PointerEventData eventData)
    {
        theText.color = Color.red;
    }

 

    public void OnPointerExit(PointerEventData eventData)
    {
        theText.color = Color.white;
    }

}
