/*
 * Button handlers that move a selected resource between the player's inventory and the open
 * structure's inventory through Inventario, and that close the inventory panels.
 */
using UnityEngine;
using UnityEngine.UI;

public class btnInventario : MonoBehaviour
{
    public Inventario inventario;
    
    public void TransfereRecurso_p_Estrutura()
    {
        if (!inventario.slotSelecionado.HasValue)
        {
            return;
        }
        if (inventario.transfInventario.childCount > 0)
        {
            // The selected index must be below transfInventario's child count, since GetChild
            // throws otherwise. The Recurso on that slot is what is transferred.
            inventario.TransferirRecurso_Player_p_Estrutura(inventario.transfInventario.GetChild(inventario.slotSelecionado.Value).GetComponent<Recurso>());
        }
    }

    public void TransfereRecurso_p_Player()
    {
        if(inventario.slotSelecionadoEstrutura != null)
        {
            if(inventario.estrutura.transfInventario.childCount > 0)
            {
                inventario.TransferirRecurso_Estrutura_p_Player(inventario.estrutura.transfInventario.GetChild((int)inventario.slotSelecionadoEstrutura).GetComponent<Recurso>());
            }
        }
        else
        {
            print("selecione um slot trouxa");
        }
    }
    
    public void FecharInventarioPlayer()
    {
        inventario.abrirInventarioPlayer = false;
        inventario.UIInventario.SetActive(false);
    }
    public void FecharInventarioEstrutura()
    {
        inventario.abrirInventarioEstrutura = false;
        // Closing the structure inventory also closes the player's. With abrirInventarioEstrutura
        // false, Estrutura hides the saw progress canvas and stops offering the E prompt.
        inventario.UIInventarioEstrutura.SetActive(false);
        FecharInventarioPlayer();
    }
}
