using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An item a customer brings; GameController, Player and DescarregarCarga copy it field by field.
/// </summary>
public class Item : MonoBehaviour
{
    [Header("Item")]
    public string itemName;
    public string descricao;
    public GameObject prefab3dNormal;
    public GameObject prefab3dBroken;

    [Header("Reparo")]
    // From 0 to 1.
    public float porcentagemReparo;
    public bool isBroken;
    public List<RecursosNecessariosUI> recursosNecessarios;

    [Header("Precos")]
    public int precoCompra;
    public int precoVenda;
    // What the customer pays when the repaired item is handed back.
    public int precoReparo;
}
