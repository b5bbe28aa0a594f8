/*
 * Shows the 3D model of the item a cargo spot holds, and hides the right-click menu when the mouse
 * leaves the spot. Each frame ManterObjetoItem keeps slotObjeto holding one model of the item,
 * broken or normal according to item.isBroken. When item is null, the slot is emptied.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DescarregarCarga : MonoBehaviour
{
    public Item item;
    
    public Transform slotObjeto;
    public Transform Canvastarget;
    public float speed = 1.0f;
    public float hoverHeight = 1.0f;

    public bool hoverMouse;

    private Vector3 originalPosition;
    private bool isMouseOver = false;

    void Start()
    {
        originalPosition = transform.position;
    }

    void Update()
    {
        ManterObjetoItem();
    }

    void ManterObjetoItem()
    {
        if (item == null) {
            if (slotObjeto.childCount > 0)
            {
                Destroy(slotObjeto.GetChild(0).gameObject);
            }
        }
        else
        {
            // Only an empty slot gets a model, so a model already shown stays even if item or its
            // isBroken changes.
            if (slotObjeto.childCount == 0)
            {
                if (item.isBroken)
                {
                    Instantiate(item.prefab3dBroken, slotObjeto);
                }
                else
                {
                    Instantiate(item.prefab3dNormal, slotObjeto);
                }
            }
        }
    }

    void DestacarEstruturaEmHoverMouse()
    {
        if (isMouseOver)
        {
            Vector3 targetPosition = new Vector3(originalPosition.x, originalPosition.y + hoverHeight, originalPosition.z);
            // Lerp by Time.deltaTime * speed covers a fraction of the remaining gap each frame;
            // with speed 1 at 60 fps that is about 1.7%, so the motion eases in toward the target.
            transform.position = Vector3.Lerp(transform.position, targetPosition, Time.deltaTime * speed);
        }
        else
        {
            transform.position = Vector3.Lerp(transform.position, originalPosition, Time.deltaTime * speed);
        }
    }

    void OnMouseEnter()
    {
        isMouseOver = true;
    }

    void OnMouseExit()
    {
        isMouseOver = false;
        GameController.gameController.desativarMenuBotaoDireito();
    }


    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position, 1);
    }

}
