/*
 * Drives the player each frame: movement and facing from input axes, animator flags, and every
 * interaction with tables, NPCs and movable structures. Interactions are polled by a 1-unit
 * raycast from ponto1RayCast and by an overlap sphere in front of the player. The hand transform
 * transfItemNaMao is the shared state: an Item component on it means an item is held, and its
 * first child is the visible model or a carried Estrutura. Items move between hand, table slot and
 * NPC slot by adding a fresh Item on the receiver, copying each field, then destroying the source
 * component and model.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Set to this instance in Awake; if several Player components exist, whichever Awake runs last
    /// is the one stored.
    /// </summary>
    public static Player player;

    public Animator animator;
    public int speed;
    public float rotationSpeed = 10f;
    /// <summary>
    /// Written by Animacoes only while there is movement, so after input stops the player keeps
    /// turning toward the last movement direction.
    /// </summary>
    Quaternion targetRotation;

    public float proximityRadius = 3f;
    [Header("Identifica proximidade de NPC")]
    public GameObject nearestNPC;
    public GameObject iconeExclamacao;
    public GameObject mensagemPegarOuDepositarItem;
    public GameObject pegar_item_aperte_E;

    [Header("Identifica mesa com objetos")]
    public float interactDistance = 2f;

    public Transform transfMaoDireita;

    /// <summary>
    /// True while R is held at a broken table item; Animacoes reads it to play the hammer animation
    /// and spawn the hammer model.
    /// </summary>
    public bool darMarretada;

    /// <summary>
    /// Recomputed each frame by CarregarObjeto from the hand's Item component and child Estrutura.
    /// Other methods also set it mid-frame so that later steps in the same Update see the change.
    /// </summary>
    public bool carryingObjects;

    /// <summary>
    /// Hand slot that holds both the carried Item component and, as child 0, the carried model or
    /// structure.
    /// </summary>
    public Transform transfItemNaMao;

    [Header("Construcao")]
    public bool posicionarEstrutura;

    [Header("Ray Cast")]
    public Transform ponto1RayCast;

    private void Awake()
    {
        player = this;
    }

    void Start()
    {
        
    }

    private void Update()
    {
        // Stays zero on blocked frames, so Animacoes turns walking off there.
        Vector3 movement = new Vector3(0f, 0f, 0f);

        // Blocked while the Inventario component on this same GameObject has abrirInventarioPlayer
        // set; the player neither moves nor turns then.
        if (BloquearMovimentos() == false)
        {
            movement = MovimentoInputAxis();
            Animacoes(movement);
        }

        Animacoes(movement);

        // The interaction steps run in this order every frame. CarregarObjeto comes after the NPC
        // step, so an item taken from an NPC gets its model in the same frame. It comes before
        // DepositarCarga, so table actions see a freshly computed carryingObjects.
        IdentificarNPC_Proximo();

        ConsertarObjetoMesa();

        CarregarObjeto();

        DepositarCarga();

        MoverEstrutura();

        // Runs last, after MoverEstrutura may have reparented a structure into the hand.
        ManterRotacaoEstruturaNaMao();
    }

    /// <summary>
    /// Repairs the broken item on the table the player faces. It needs a ray hit within 1 unit on a
    /// Descarregar_Carga collider, an item on that table, that item broken, and Inventario
    /// confirming the needed resources. Each frame R is held adds 0.005 to porcentagemReparo, so a
    /// repair from 0 takes about 200 frames; at 60 fps that is roughly 3.3 seconds.
    /// </summary>
    private void ConsertarObjetoMesa()
    {
        #region Consertando item na mesa
        RaycastHit hit;

        if (Physics.Raycast(ponto1RayCast.position, ponto1RayCast.forward, out hit, 1f))
        {
            if (hit.collider.CompareTag("Descarregar_Carga"))
            {
                DescarregarCarga descarregar_Carga = hit.collider.gameObject.GetComponent<DescarregarCarga>();

                // The null check comes first so GetComponent is never called on a missing item;
                // the resource check runs on every frame the player faces the table.
                if (descarregar_Carga.item != null && descarregar_Carga.item.GetComponent<Item>().isBroken && Inventario.inventario.VerificaRecursosNecessarios(descarregar_Carga))
                {
                    GameController.gameController.EnviarMensagemRegra("Consertar pressione R");

                    if (Input.GetKey(KeyCode.R))
                    {
                        darMarretada = true;
                        // Example: starting at 0.995, one more held frame gives 1.0, which enters
                        // the completion branch below.
                        descarregar_Carga.item.GetComponent<Item>().porcentagemReparo += .005f;
                        Inventario.inventario.BarraProgressoReparo(descarregar_Carga.Canvastarget, descarregar_Carga.item.GetComponent<Item>().porcentagemReparo);
                        if (descarregar_Carga.item.GetComponent<Item>().porcentagemReparo >= 1)
                        {
                            // Clamped so the stored value never goes past 1.
                            descarregar_Carga.item.GetComponent<Item>().porcentagemReparo = 1;
                            descarregar_Carga.item.GetComponent<Item>().isBroken = false;
                            // Resources are taken once, at completion, not on every frame.
                            Inventario.inventario.SubtraiRecursosNecessarioEstrutura(descarregar_Carga);
                            Destroy(descarregar_Carga.slotObjeto.GetChild(0).gameObject);
                            // Cleared here because once isBroken is false the outer condition
                            // fails, and the else below would no longer reset the hammer flag.
                            darMarretada = false;

                            GameController.gameController.EnviarMensagemEvento("Item reparado!", new Color(160f / 255f, 225f / 255f, 1f));
                        }
                    }
                    else
                    {
                        darMarretada = false;
                    }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Axes are negated and normalized, so any nonzero input, however small, becomes a unit
    /// direction; positive Vertical moves toward world -Z and positive Horizontal toward -X. Speed
    /// is applied per second through Time.deltaTime and doubled while Left Shift is held: with
    /// speed 5 at 60 fps a frame moves about 0.083 units, or 0.167 sprinting.
    /// </summary>
    private Vector3 MovimentoInputAxis()
    {
        //MOVIMENTO
        float horizontalInput = Input.GetAxis("Horizontal");
        float verticalInput = Input.GetAxis("Vertical");

        Vector3 movement = new Vector3(-horizontalInput, 0f, -verticalInput);
        // With no input the zero vector stays zero after Normalize.
        movement.Normalize();

        //FORÇA DO MOVIMENTO
        if (Input.GetKey(KeyCode.LeftShift))
        {
            movement *= speed * 2 * Time.deltaTime;
        }
        else
        {
            movement *= speed * Time.deltaTime;
        }

        // Movendo o personagem "Físicamente"
        GetComponent<Rigidbody>().MovePosition(transform.position + movement);

        //Roda o personagem na direcao do movimento
        if (transform.rotation != targetRotation)
        {
            // targetRotation here is the value Animacoes set on the previous frame, since
            // Animacoes runs after this method. t = rotationSpeed * deltaTime: 10 at 60 fps gives
            // about 0.17, closing roughly a sixth of the remaining angle each frame.
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, rotationSpeed * Time.deltaTime);
        }

        // Returned already scaled by speed and deltaTime; the caller only uses its direction and
        // whether it is nonzero.
        return movement;
    }

    private void Animacoes(Vector3 movement)
    {

        // Any nonzero length counts as walking, and LookRotation is only given a nonzero vector.
        if (movement.magnitude > 0f)
        {            
            targetRotation = Quaternion.LookRotation(movement);

            animator.SetBool("isWalking", true);
        }
        else
        {
            animator.SetBool("isWalking", false);
        }

        if (darMarretada)
        {
            animator.SetBool("hit marreta", true);

            // transfMaoDireita is expected to hold one child of its own. The hammer is added as a
            // second child only when the count is exactly one, so holding R over many frames still
            // keeps a single copy.
            if (transfMaoDireita.childCount == 1)
            {
                Instantiate(GameController.gameController.marreta, transfMaoDireita);
            }
        }
        else
        {
            animator.SetBool("hit marreta", false);

            if (transfMaoDireita.childCount > 1)
            {
                // Removes the hammer at index 1; with only the base child present nothing is
                // destroyed.
                Destroy(transfMaoDireita.GetChild(1).gameObject);
            }
        }

        // Mirrors the carry flag every frame, whichever method set it.
        animator.SetBool("carrying objects", carryingObjects);       
    }
    
    /// <summary>
    /// Finds an NPC in a sphere of radius proximityRadius centred one unit ahead of and one unit
    /// above the player, shows prompts and handles E. The first NPC-tagged collider whose parent
    /// has an NPCController ends the scan. nearestNPC is cleared only when a collider without the
    /// NPC tag is visited, so a sphere with no colliders leaves it unchanged.
    /// </summary>
    private void IdentificarNPC_Proximo()
    {
        // Checaremos os colliders proximos, em uma esfera de raio proximityRadius, que estejam em um ponto
        // en uma posição na frente do player, para que os NPCs sejam identificados
        Collider[] colliders = Physics.OverlapSphere(this.transform.position + this.transform.forward + this.transform.up, proximityRadius);

        //Usamos um foreach para percorrer os colliders
        foreach (Collider col in colliders)
        {
            if (col.CompareTag("NPC"))
            {
                // The controller is looked up on the collider's parent, and nearestNPC becomes
                // that parent object.
                NPCController npcController = col.gameObject.transform.parent.GetComponent<NPCController>();
                if (npcController != null)
                {
                    //setando variaveis de proximidade
                    nearestNPC = npcController.gameObject;

                    // Null when the hand is empty or holds only a structure.
                    Item itemNaMao = transfItemNaMao.GetComponent<Item>();

                    //pergar - NPC perto, com item na mao
                    if (npcController.slotItemMao.GetComponent<Item>() != null && npcController.missaoCumprida == false)
                    {
                        // Shown while the NPC still has an item to hand over and its mission is
                        // not done.
                        GameController.gameController.EnviarMensagemRegra("Atender cliente aperte E");
                    }
                    //depositar - NPC perto, com item na mao
                    if (itemNaMao != null && !itemNaMao.isBroken)
                    {
                        // Shown while the player holds an unbroken item.
                        GameController.gameController.EnviarMensagemRegra("Atender cliente aperte E");
                    }
                    //atender NPC:
                    if (Input.GetKeyDown(KeyCode.E))
                    {                        
                        //Entregar encomenda
                        if (npcController.slotItemMao.GetComponent<Item>() != null && !carryingObjects && npcController.missaoCumprida == false)
                        {
                            // Taking the NPC's item needs an Item on its hand slot, empty player
                            // hands and an unfinished mission; emAtendimento stays true until an
                            // item is handed back.
                            npcController.emAtendimento = true;                            
                            Item item = npcController.slotItemMao.GetComponent<Item>();
                            //copiando as informacoes do item para a mao do player
                            Item novoItem = transfItemNaMao.gameObject.AddComponent<Item>();
                            novoItem.itemName = item.itemName;
                            novoItem.prefab3dNormal = item.prefab3dNormal;
                            novoItem.prefab3dBroken = item.prefab3dBroken;
                            novoItem.porcentagemReparo = item.porcentagemReparo;
                            novoItem.precoCompra = item.precoCompra;
                            novoItem.precoVenda = item.precoVenda;
                            novoItem.precoReparo = item.precoReparo;
                            novoItem.isBroken = item.isBroken;                            
                            novoItem.descricao = item.descricao;
                            novoItem.recursosNecessarios = item.recursosNecessarios;

                            // The copy's model is spawned later this frame by CarregarObjeto,
                            // because the hand has no child yet. This branch does not set
                            // carryingObjects, so the branch below, which needs it true, cannot
                            // run on the same key press.
                            npcController.inventario.Remove(item);
                        }
                        //Buscar encomenda (deve estar reparada)
                        if (carryingObjects && itemNaMao != null && npcController.slotItemMao.GetComponent<Item>() == null)
                        {
                            //adicionando o item no npc
                            Item novoItem = npcController.slotItemMao.gameObject.AddComponent<Item>();
                            // Reached only while carrying with an Item in hand and an NPC slot
                            // with no Item; every field of the hand Item is copied onto a new Item
                            // on the NPC slot.
                            novoItem.itemName = itemNaMao.itemName;
                            novoItem.prefab3dNormal = itemNaMao.prefab3dNormal;
                            novoItem.prefab3dBroken = itemNaMao.prefab3dBroken;
                            novoItem.porcentagemReparo = itemNaMao.porcentagemReparo;
                            novoItem.precoCompra = itemNaMao.precoCompra;
                            novoItem.precoVenda = itemNaMao.precoVenda;
                            novoItem.precoReparo = itemNaMao.precoReparo;
                            novoItem.isBroken = itemNaMao.isBroken;
                            novoItem.descricao = itemNaMao.descricao;
                            novoItem.recursosNecessarios = itemNaMao.recursosNecessarios;

                            // The new component, not the hand's, goes into the NPC's list, and
                            // emAtendimento is cleared.
                            npcController.inventario.Add(novoItem);
                            // Destroy is deferred to the end of the frame, so CarregarObjeto still
                            // sees the hand Item this frame and clears carryingObjects only on the
                            // next one.
                            npcController.emAtendimento = false;

                            //destroi o script que contem o item do player
                            Destroy(transfItemNaMao.GetComponent<Item>());
                            //destroi o prefab do item do player
                            Destroy(transfItemNaMao.GetChild(0).gameObject);
                        }
                    }
                    // Stops after the first NPC that has a controller, so only one NPC is served
                    // per frame.
                    return;
                }
                // An NPC-tagged collider without a controller on its parent is skipped without
                // clearing nearestNPC.
                continue;
            }
            // Any other collider clears it; an NPC later in the same scan can still set it again.
            nearestNPC = null;
        }
    }

    /// <summary>
    /// Keeps carryingObjects and the hand model in step with what the hand holds; a child Estrutura
    /// on its own also counts as carrying. With no Item and no structure, a leftover child model is
    /// destroyed. With an Item and no child, one model is spawned, broken or normal according to
    /// isBroken at that moment, under item.transform, which is transfItemNaMao itself. An existing
    /// model is kept as is.
    /// </summary>
    private void CarregarObjeto()
    {
        Item item = transfItemNaMao.GetComponent<Item>();

        Estrutura estrutura = null;
        if (transfItemNaMao.childCount > 0)
        {
            estrutura = transfItemNaMao.GetChild(0).GetComponent<Estrutura>();
        }
        
        if (item == null && estrutura == null)
        {
            carryingObjects = false;
            if (transfItemNaMao.childCount > 0)
            {
                // Only child 0 is removed, one per frame.
                Destroy(transfItemNaMao.GetChild(0).gameObject);
            }
        }
        else
        {
            carryingObjects = true;
            if (item != null)
            {
                if (transfItemNaMao.childCount == 0)
                {
                    if (item.isBroken)
                    {
                        Instantiate(item.prefab3dBroken, item.transform);
                    }
                    else
                    {
                        Instantiate(item.prefab3dNormal, item.transform);
                    }
                }                               
            }            
        }
    }

    /// <summary>
    /// On E, places the held item on the faced table or takes the table's item into empty hands,
    /// using the same 1-unit ray. Table state lives in DescarregarCarga.item, which points at the
    /// Item on slotObjeto: placing sets it and taking clears it.
    /// </summary>
    private void DepositarCarga()
    {
        //depositando carga
        RaycastHit hit;
        if (Physics.Raycast(ponto1RayCast.position, ponto1RayCast.forward, out hit, 1f))
        {
            if (hit.collider.CompareTag("Descarregar_Carga"))
            {
                //Player pegando estrutura
                DescarregarCarga descarregar_Carga = hit.collider.GetComponent<DescarregarCarga>();
                // Placing needs an empty table and an item in hand; a carried structure is not one.
                if (descarregar_Carga.item == null && carryingObjects && transfItemNaMao.GetComponent<Item>() != null)
                {
                    GameController.gameController.EnviarMensagemRegra("Colocar item aperte E");

                    if (Input.GetKeyDown(KeyCode.E))
                    {
                        Item item = transfItemNaMao.GetComponent<Item>();
                        //copiando as informacoes do item para a mesa
                        Item novoItem = descarregar_Carga.slotObjeto.gameObject.AddComponent<Item>();
                        novoItem.itemName = item.itemName;
                        novoItem.prefab3dNormal = item.prefab3dNormal;
                        novoItem.prefab3dBroken = item.prefab3dBroken;
                        novoItem.porcentagemReparo = item.porcentagemReparo;
                        novoItem.precoCompra = item.precoCompra;
                        novoItem.precoVenda = item.precoVenda;
                        novoItem.precoReparo = item.precoReparo;
                        novoItem.isBroken = item.isBroken;
                        novoItem.descricao = item.descricao;
                        novoItem.recursosNecessarios = item.recursosNecessarios;
                        // Links the table to the new component; ConsertarObjetoMesa and the take
                        // branch read this link.
                        descarregar_Carga.item = novoItem;
                        // Cleared now so later steps this frame treat the hand as empty;
                        // CarregarObjeto would otherwise keep it true until the deferred Destroy
                        // below takes effect.
                        carryingObjects = false;
                        Destroy(transfItemNaMao.GetComponent<Item>());
                        // item.transform is the hand itself, so this removes the held model.
                        Destroy(item.transform.GetChild(0).gameObject);

                        // With the structure inventory open, the resource panel is redrawn and
                        // shown for the item just placed.
                        if (Inventario.inventario.abrirInventarioEstrutura)
                        {
                            Inventario.inventario.UIMostraRecursosNecessarios();
                            Inventario.inventario.CanvasRecursosNecessarios.SetActive(true);

                        }


                    }
                }
                //Player pegando o item em cima da estrutura.
                else if (descarregar_Carga.item != null && carryingObjects == false)
                {
                    // Reads the Item on slotObjeto, the same component that placing stored in
                    // descarregar_Carga.item.
                    Item item = descarregar_Carga.slotObjeto.GetComponent<Item>();

                    if (Input.GetKeyDown(KeyCode.E))
                    {
                        //copiando as informacoes do item para a mao do player
                        Item novoItem = transfItemNaMao.gameObject.AddComponent<Item>();
                        novoItem.itemName = item.itemName;
                        novoItem.prefab3dNormal = item.prefab3dNormal;
                        novoItem.prefab3dBroken = item.prefab3dBroken;
                        novoItem.porcentagemReparo = item.porcentagemReparo;
                        novoItem.precoCompra = item.precoCompra;
                        novoItem.precoVenda = item.precoVenda;
                        novoItem.precoReparo = item.precoReparo;
                        novoItem.isBroken = item.isBroken;
                        novoItem.descricao = item.descricao;
                        novoItem.recursosNecessarios = item.recursosNecessarios;
                        // The table link is cleared before its component is destroyed.
                        descarregar_Carga.item = null;
                        //destroi o script que contem o item do player
                        Destroy(descarregar_Carga.slotObjeto.GetComponent<Item>());
                        //destroi o prefab do item do player
                        Destroy(descarregar_Carga.slotObjeto.GetChild(0).gameObject);

                        // The panel is hidden because the table is empty again.
                        Inventario.inventario.CanvasRecursosNecessarios.SetActive(false);

                        // The hand has no child yet, so CarregarObjeto spawns the model on the
                        // next frame, choosing the broken or normal prefab from the copied
                        // isBroken.
                        carryingObjects = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Picks up or sets down a structure with M. Pickup needs the ray to hit a Descarregar_Carga
    /// collider and empty hands. The Estrutura on that collider is then parented to the hand at
    /// local offset (0, -0.6, 0.25) and flagged as moving. Set-down runs only when the ray hits
    /// nothing within 1 unit. It also needs the Construcao under slotPrefabEstrutura to report
    /// espacoOK and a posEstrutura.
    /// </summary>
    private void MoverEstrutura()
    {
        RaycastHit hit;

        // Desanexar estrutura da Mesa (pegar/colocar)
        if (Physics.Raycast(ponto1RayCast.position, ponto1RayCast.forward, out hit, 1f))
        {
            if (hit.collider.CompareTag("Descarregar_Carga"))
            {
                if (Input.GetKeyDown(KeyCode.M) && carryingObjects == false)
                {
                    carryingObjects = true;
                    posicionarEstrutura = true;
                    Estrutura estrutura = hit.collider.transform.GetComponent<Estrutura>();
                    estrutura.gameObject.transform.SetParent(transfItemNaMao);
                    estrutura.gameObject.transform.localPosition = new Vector3(0f, -.6f, 0.25f);
                    estrutura.movendoEstrutura = true;
                }
            }
        }
        // Coloca estrutura no chao
        else if (carryingObjects && posicionarEstrutura && Input.GetKeyDown(KeyCode.M))
        {
            Estrutura estrutura = transfItemNaMao.GetChild(0).GetComponent<Estrutura>();
            // The Construcao is read from the first child of the structure's slotPrefabEstrutura.
            Construcao construcao = estrutura.slotPrefabEstrutura.GetChild(0).GetComponent<Construcao>();
            if (construcao.espacoOK && construcao.posEstrutura != null)
            {
                carryingObjects = false;
                posicionarEstrutura = false;
                // The local pose is reset and world rotation zeroed before unparenting;
                // SetParent(null) keeps the world pose, and the world position is then snapped to
                // posEstrutura.
                estrutura.gameObject.transform.localPosition = new Vector3(0, 0, 0);
                estrutura.gameObject.transform.eulerAngles = new Vector3(0f, 0f, 0f);
                estrutura.gameObject.transform.SetParent(null);
                estrutura.transform.position = construcao.posEstrutura.position;
                estrutura.movendoEstrutura = false;
            }
        }
    }
       
    /// <summary>
    /// Each frame resets the world rotation of a structure in the hand to zero, so it stays
    /// axis-aligned while the player turns; only child 0 is checked.
    /// </summary>
    private void ManterRotacaoEstruturaNaMao()
    {
        //Travar a rotação da estrutura enquanto está na mão
        if (transfItemNaMao != null)
        {
            if (transfItemNaMao.childCount > 0)
            {
                if (transfItemNaMao.GetChild(0).GetComponent<Estrutura>())
                {
                    transfItemNaMao.GetChild(0).GetComponent<Estrutura>().transform.eulerAngles = new Vector3(0f, 0f, 0f);
                }
            }
        }
    }

    private bool BloquearMovimentos()
    {
        // Reads the Inventario on this GameObject rather than the static Inventario.inventario
        // used by the other methods.
        if (GetComponent<Inventario>().abrirInventarioPlayer)
        {
            return true;
        }

        return false;
    }

    //Releitura dos Raycast e Sphere
    private void OnDrawGizmos()
    {
        // The yellow sphere matches the NPC overlap sphere; the green ray shows the interaction
        // raycast, whose unit-length direction matches its 1-unit range.
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(this.transform.position + this.transform.forward + this.transform.up, proximityRadius);
        Gizmos.color = Color.green;
        Gizmos.DrawRay(ponto1RayCast.position, ponto1RayCast.forward);
        Gizmos.color = Color.blue;
        Gizmos.DrawRay(this.transform.position + this.transform.forward/2 + this.transform.up/4, this.transform.forward/2);
        
    }
}
