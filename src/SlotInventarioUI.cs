/*
 * One UI slot in an inventory list; clicking it through slotSelec records its index as the
 * selection. The index is the position of the Recurso child, in the structure's or the player's
 * transfInventario, whose slotInventarioUI is this slot, so UI order need not match child order.
 * Setting one selection nulls the other, keeping at most one active.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SlotInventarioUI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{    
    private Button currentButton;
    
    public Image image;
    public TextMeshProUGUI textQtd;
    public Recurso recurso;
    public Inventario inventario;

    public bool btnUIEstrutura;

    public void slotSelec()
    {
        VerificaBotaoSelecionado();
    }

    private void VerificaBotaoSelecionado()
    {
        // The list is chosen by the slot's parent: contentEstrutura means the structure inventory.
        if (transform.parent.gameObject == inventario.contentEstrutura.gameObject)
        {
            for (int i = 0; i < inventario.estrutura.transfInventario.childCount; i++)
            {
                // There is no break, so the last match wins; with no match neither selection
                // changes.
                if (inventario.estrutura.transfInventario.GetChild(i).GetComponent<Recurso>().slotInventarioUI == this)
                {
                    inventario.slotSelecionadoEstrutura = i;
                    inventario.slotSelecionado = null;
                }
            }
        }
        else
        {
            for (int i = 0; i < inventario.transfInventario.childCount; i++)
            {
                if (inventario.transfInventario.GetChild(i).GetComponent<Recurso>().slotInventarioUI == this)
                {
                    inventario.slotSelecionado = i;
                    inventario.slotSelecionadoEstrutura = null;
                }
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {

    }

    public void OnPointerExit(PointerEventData eventData)
    {

    }
}
