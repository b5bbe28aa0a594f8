using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A customer: walks its route to the counter (the last waypoint), waits to be served and pays
/// for a repaired item, then walks back to the first waypoint and is gone.
/// </summary>
public class NPCController : MonoBehaviour
{
    [Header("Rota")]
    public Transform TransfRota;
    public float speed = 2f;
    private int indiceWaypoint;
    private bool voltando;

    [Header("Item")]
    public Transform slotItemMao;
    public List<Item> inventario = new List<Item>();

    [Header("Atendimento")]
    public bool emAtendimento;
    public bool missaoCumprida;
    private bool estavaEmAtendimento;

    void Update()
    {
        ManterItemMao();
        ReceberItem();
        AndarRota();
    }

    /// <summary>
    /// Keeps the hand in line with the list, as DescarregarCarga keeps its table: an Item the
    /// player took is destroyed with its model, and an Item with no model gets one.
    /// </summary>
    void ManterItemMao()
    {
        Item item = slotItemMao.GetComponent<Item>();
        if (item == null) { return; }

        if (!inventario.Contains(item))
        {
            Destroy(item);
            if (slotItemMao.childCount > 0)
            {
                Destroy(slotItemMao.GetChild(0).gameObject);
            }
            return;
        }

        if (slotItemMao.childCount == 0)
        {
            if (item.isBroken)
            {
                Instantiate(item.prefab3dBroken, slotItemMao);
            }
            else
            {
                Instantiate(item.prefab3dNormal, slotItemMao);
            }
        }
    }

    /// <summary>
    /// When the player hands an item back, emAtendimento goes back to false: a repaired item is
    /// paid and the customer leaves; a broken one gets the angry face and the customer waits on.
    /// </summary>
    void ReceberItem()
    {
        if (emAtendimento)
        {
            estavaEmAtendimento = true;
            return;
        }
        Item item = slotItemMao.GetComponent<Item>();
        if (!estavaEmAtendimento || item == null) { return; }
        estavaEmAtendimento = false;

        if (item.isBroken)
        {
            GameController.gameController.MostrarCaraBravo(transform);
            return;
        }
        GameController.gameController.AddOuSub_DinheiroCarteiraPlayer(item.precoReparo);
        missaoCumprida = true;
        voltando = true;
    }

    void AndarRota()
    {
        if (TransfRota == null) { return; }
        Transform waypoint = TransfRota.GetChild(indiceWaypoint);
        transform.position = Vector3.MoveTowards(transform.position, waypoint.position, speed * Time.deltaTime);
        if (transform.position != waypoint.position) { return; }

        if (!voltando && indiceWaypoint < TransfRota.childCount - 1)
        {
            indiceWaypoint++;
        }
        else if (voltando && indiceWaypoint > 0)
        {
            indiceWaypoint--;
        }
        else if (voltando)
        {
            // Back at the first waypoint, the customer is gone.
            Destroy(gameObject);
        }
    }
}
