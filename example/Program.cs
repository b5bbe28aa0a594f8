// The start: it does the host's part. It builds the scene in code, as the scene file and prefabs
// would hold it (models and sprites are blank, named placeholders), then runs frames of 1/60 s on
// typed commands and prints the screen after each.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Holds the scene built in code plus the little state that the text commands need between calls.
/// Click and Screen read the inventory and the two panels. mouseOver carries the hovered object
/// from one command to the next. noticesShown makes each event notice print only once.
/// </summary>
public class Host
{
    public GameObject player, bancada, serradeira;
    readonly Inventario inventario;
    readonly GameObject canvas, panelPlayer, panelEstrutura;
    /// <summary>
    /// Set by the "mouse" command and kept for every later frame, so the pointer stays over that
    /// object until "mouse none" clears it.
    /// </summary>
    GameObject mouseOver;
    /// <summary>
    /// UILines adds each active "Evento(Clone)" object here. Once an object is in the set, later
    /// screens skip it.
    /// </summary>
    readonly HashSet<GameObject> noticesShown = new HashSet<GameObject>();

    public static void Main()
    {
        // Prints the first screen before any frame runs. After that, each input line is one Run,
        // until input ends or Application.isPlaying turns false.
        var host = new Host();
        Console.Write(host.Screen());
        string line;
        while (Application.isPlaying && (line = Console.ReadLine()) != null)
        {
            Console.Write(host.Run(line));
        }
    }

    public Host()
    {
        Engine.Reset();

        // Prefabs
        GameObject marreta = Engine.Prefab("Marreta");
        // Together the two items need 3 Madeira and 1 Metal, which is exactly the player's
        // starting stacks. Both start broken, so their repair prices of 30 and 45 are paid only
        // after repair.
        Item radio = ItemTemplate("Radio", 30, (GameController.Recurso.Madeira, 2));
        Item relogio = ItemTemplate("Relogio", 45, (GameController.Recurso.Madeira, 1), (GameController.Recurso.Metal, 1));
        GameObject goMadeira = Engine.Prefab("Madeira", typeof(Recurso));
        goMadeira.GetComponent<Recurso>().sprite = new Sprite("Madeira");

        GameObject slot = Engine.Prefab("Slot", typeof(SlotInventarioUI), typeof(Image));
        // CriarSlots writes into image and textQtd on every slot it instantiates, so the prefab
        // must have both set here.
        slot.GetComponent<SlotInventarioUI>().image = slot.GetComponent<Image>();
        slot.GetComponent<SlotInventarioUI>().textQtd = Obj("Qtd", slot, Vector3.zero, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();

        GameObject cliente = Engine.Prefab("Cliente", typeof(NPCController));
        // The collider and the NPC tag sit on the child "Corpo", not on the customer's root.
        // slotItemMao is where ManterItemMao puts the item model.
        GameObject corpo = Obj("Corpo", cliente, Vector3.zero, typeof(BoxCollider));
        corpo.tag = "NPC";
        Box(corpo, new Vector3(0, 1, 0), new Vector3(0.8f, 2, 0.8f));
        cliente.GetComponent<NPCController>().slotItemMao = Obj("Mao", cliente, new Vector3(0.4f, 1.2f, 0.3f)).transform;

        // Scene
        Box(Obj("Chao", null, new Vector3(0, -0.5f, 0), typeof(BoxCollider)), Vector3.zero, new Vector3(40, 1, 40));

        player = Obj("Player", null, Vector3.zero, typeof(Player), typeof(Inventario), typeof(Rigidbody), typeof(BoxCollider), typeof(Animator));
        Box(player, new Vector3(0, 1, 0), new Vector3(0.8f, 2, 0.8f));
        var p = player.GetComponent<Player>();
        p.speed = 3;
        p.animator = player.GetComponent<Animator>();
        // Inventario casts a 1-unit ray forward from this point. With the player facing +z, the
        // ray ends 1.5 ahead of the player. A structure's 1-deep box is therefore found once its
        // centre is at most 2 units ahead.
        p.ponto1RayCast = Obj("Ponto raycast", player, new Vector3(0, 1, 0.5f)).transform;
        p.transfItemNaMao = Obj("Item na mao", player, new Vector3(0, 0.9f, 0.6f)).transform;
        p.transfMaoDireita = Obj("Mao direita", player, new Vector3(0.4f, 1, 0)).transform;
        // "Dedos" is the right hand's one permanent child. Screen reads a second child as the
        // marreta being held.
        Obj("Dedos", p.transfMaoDireita.gameObject, Vector3.zero);
        inventario = player.GetComponent<Inventario>();
        inventario.transfInventario = Obj("Recursos", player, Vector3.zero).transform;
        // The player has no Estrutura, so Stack adds these stacks only as children and not to any
        // listaRecursos.
        Stack(inventario.transfInventario, GameController.Recurso.Madeira, 3);
        Stack(inventario.transfInventario, GameController.Recurso.Metal, 1);

        GameObject camera = Obj("Main Camera", null, Vector3.zero, typeof(Camera), typeof(TopDownCamera));
        // The tag lets Camera.main find this camera. Frames and the repair bar project world
        // positions through it.
        camera.tag = "MainCamera";
        camera.GetComponent<TopDownCamera>().target = player.transform;

        // Canvas
        canvas = Obj("Canvas", null, Vector3.zero);
        // Texts that start empty print nothing, because UILines drops empty lines. They appear
        // once the game writes into them.
        GameObject regra = UIText("Regra", canvas, ""), regraEstrutura = UIText("Regra estrutura", canvas, "");
        GameObject evento = UIText("Evento", canvas, "");
        GameObject carteira = UIText("Carteira", canvas, "Grana: 0");
        GameObject caraBrava = UIImage("Cara brava", canvas, "cara brava");
        GameObject menu = UIImage("Menu botao direito", canvas, "menu botao direito");
        GameObject barraReparo = UIImage("Barra reparo", canvas, "barra reparo");
        GameObject progressoSerradeira = UIImage("Progresso serradeira", canvas, "barra serradeira");
        panelPlayer = Obj("Inventario", canvas, Vector3.zero, typeof(btnInventario));
        panelPlayer.GetComponent<btnInventario>().inventario = inventario;
        UIText("Titulo", panelPlayer, "Inventario");
        panelEstrutura = Obj("Inventario estrutura", canvas, Vector3.zero);
        UIText("Titulo", panelEstrutura, "Estrutura");
        GameObject recursosNecessarios = Obj("Recursos necessarios", panelEstrutura, Vector3.zero);
        UIText("Titulo", recursosNecessarios, "Recursos necessarios:");
        // These start inactive, and UILines skips inactive objects together with everything under
        // them. Each one shows up only when game code activates it, as AbrirInventario does with
        // the panels.
        foreach (GameObject hidden in new[] { evento, caraBrava, menu, barraReparo, progressoSerradeira, panelPlayer, panelEstrutura, recursosNecessarios })
        {
            hidden.SetActive(false);
        }

        inventario.UIInventario = panelPlayer;
        inventario.contentPlayer = Obj("Slots", panelPlayer, Vector3.zero).transform;
        inventario.UIInventarioEstrutura = panelEstrutura;
        inventario.contentEstrutura = Obj("Slots", panelEstrutura, Vector3.zero).transform;
        inventario.CanvasRecursosNecessarios = recursosNecessarios;
        // These fields are private, so they are written by reflection through Set.
        Set(inventario, "textRecursosNecessarios", UIText("Texto", recursosNecessarios, "").GetComponent<Text>());
        Set(inventario, "canvasBarraProgressoReparo", barraReparo.transform);
        Set(inventario, "imageBarraProgressoReparo", barraReparo.GetComponent<Image>());

        // Structures and placement markers
        bancada = Structure("Bancada", GameController.Estrutura.Bancada, new Vector3(6, 0, 0), Engine.Prefab("Bancada modelo"));
        GameObject serra = SawModel();
        serradeira = Structure("Serradeira", GameController.Estrutura.Serradeira, new Vector3(-6, 0, 0), serra);
        // The link back to the Estrutura is set on the saw prefab before the loop below
        // instantiates it under the structure.
        serra.GetComponent<Serradeira>().estrutura = serradeira.GetComponent<Estrutura>();
        Set(serradeira.GetComponent<Estrutura>(), "canvasBarraProgressoEstruturaIA", progressoSerradeira.transform);
        // Here the parent of transfInventario is the structure itself, so Stack also adds these 2
        // Galho to its listaRecursos.
        Stack(serradeira.GetComponent<Estrutura>().transfInventario, GameController.Recurso.Galho, 2);
        foreach (Estrutura e in new[] { bancada.GetComponent<Estrutura>(), serradeira.GetComponent<Estrutura>() })
        {
            // Each model goes under slotPrefabEstrutura. Model reads that slot's first child to
            // tell whether a carried structure shows its ghost.
            Object.Instantiate(e.prefab3D, e.slotPrefabEstrutura);
        }
        // Two free places tagged posEstrutura, one on each side of the player's start.
        foreach (Vector3 pos in new[] { new Vector3(3, 0, 4), new Vector3(-3, 0, 4) })
        {
            GameObject marcador = Obj("Marcador", null, pos, typeof(BoxCollider));
            marcador.tag = "posEstrutura";
            Box(marcador, new Vector3(0, 0.25f, 0), new Vector3(1, 0.5f, 1));
        }

        // Customers come along one route: its last waypoint is the counter.
        GameObject rota = Obj("Rota", null, Vector3.zero);
        // Customers start at waypoint index 0 (z -10) and walk through -6 to the counter at -3. On
        // the way back they return to -10 and are destroyed there.
        foreach (float z in new[] { -10f, -6f, -3f })
        {
            Obj("Waypoint", rota, new Vector3(0, 0, z));
        }

        GameObject goController = Obj("GameController", null, Vector3.zero, typeof(GameController));
        var gameController = goController.GetComponent<GameController>();
        gameController.marreta = marreta;
        gameController.listaItem = new List<Item> { radio, relogio };
        gameController.GOMadeira = goMadeira;
        gameController.slotInventarioUIPrefab = slot;
        gameController.cliente1 = cliente;
        gameController.RotasCliente = new List<Transform> { rota.transform };
        gameController.intervaloInstancCliente = 40;
        gameController.instanciarClientes = true;
        gameController.textCarteiraPlayer = carteira.GetComponent<Text>();
        gameController.CanvasUI = canvas.transform;
        Set(gameController, "textMensagemRegra", regra);
        Set(gameController, "textMensagemRegraEstrutura", regraEstrutura);
        Set(gameController, "textMensagemEvento", evento);
        Set(gameController, "canvasCaraBravo", caraBrava.transform);
        Set(gameController, "canvasMenuBotaoDireito", menu.transform);
    }

    static GameObject Obj(string name, GameObject parent, Vector3 localPosition, params Type[] types)
    {
        // Only RectTransform goes to the constructor, so a UI object is created with it as its
        // transform. Every other type is added afterwards, in the order given.
        var go = new GameObject(name, types.Where(t => t == typeof(RectTransform)).ToArray());
        // The parent is set before localPosition, so the position is relative to the parent. A
        // null parent leaves the object at the scene root.
        go.transform.SetParent(parent?.transform);
        go.transform.localPosition = localPosition;
        foreach (Type t in types.Where(t => t != typeof(RectTransform)))
        {
            go.AddComponent(t);
        }
        return go;
    }

    static GameObject UIText(string name, GameObject parent, string text)
    {
        GameObject go = Obj(name, parent, Vector3.zero, typeof(RectTransform), typeof(Text));
        go.GetComponent<Text>().text = text;
        return go;
    }

    static GameObject UIImage(string name, GameObject parent, string sprite)
    {
        GameObject go = Obj(name, parent, Vector3.zero, typeof(RectTransform), typeof(Image));
        go.GetComponent<Image>().sprite = new Sprite(sprite);
        return go;
    }

    /// <summary>
    /// The object must already have a BoxCollider, or GetComponent returns null and the assignments
    /// throw.
    /// </summary>
    static void Box(GameObject go, Vector3 center, Vector3 size)
    {
        go.GetComponent<BoxCollider>().center = center;
        go.GetComponent<BoxCollider>().size = size;
    }

    // As the inspector sets a private [SerializeField] field.
    static void Set(object target, string field, object value)
    {
        // GetField with these flags finds only non-public instance fields declared on the target's
        // own type. For any other name it returns null, and SetValue then throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    static void Stack(Transform parent, GameController.Recurso tipo, int quantidade)
    {
        // Each stack is its own object named after its type, such as "Madeira", with the amount
        // held on its Recurso.
        var recurso = Obj(tipo.ToString(), parent.gameObject, Vector3.zero, typeof(Recurso)).GetComponent<Recurso>();
        recurso.tipoRecurso = tipo;
        recurso.quantidade = quantidade;
        recurso.sprite = new Sprite(tipo.ToString());
        // This adds the stack to listaRecursos only when the grandparent is a structure. For the
        // player's Recursos the grandparent has no Estrutura, and ?. skips the call.
        parent.parent.GetComponent<Estrutura>()?.listaRecursos.Add(recurso);
    }

    static Item ItemTemplate(string name, int precoReparo, params (GameController.Recurso tipo, int quantidade)[] necessarios)
    {
        var item = Engine.Prefab(name, typeof(Item)).GetComponent<Item>();
        item.itemName = name;
        item.prefab3dNormal = Engine.Prefab(name);
        item.prefab3dBroken = Engine.Prefab(name + " quebrado");
        item.isBroken = true;
        item.precoReparo = precoReparo;
        // Each needed resource is a separate RecursosNecessariosUI component on the item's object.
        // The Relogio gets two: Madeira 1 and Metal 1.
        item.recursosNecessarios = new List<RecursosNecessariosUI>();
        foreach (var n in necessarios)
        {
            var r = item.gameObject.AddComponent<RecursosNecessariosUI>();
            r.tipoRecurso = n.tipo;
            r.quantidade = n.quantidade;
            item.recursosNecessarios.Add(r);
        }
        return item;
    }

    static GameObject Structure(string name, GameController.Estrutura tipo, Vector3 position, GameObject model)
    {
        GameObject go = Obj(name, null, position, typeof(Estrutura), typeof(DescarregarCarga), typeof(BoxCollider));
        // Inventario's ray accepts only colliders with this tag as a structure.
        go.tag = "Descarregar_Carga";
        Box(go, new Vector3(0, 0.75f, 0), new Vector3(1, 1.5f, 1));
        GameObject ghost = Engine.Prefab(name + " fantasma", typeof(Construcao));
        // Model reads the red channel of this material's colour. A red channel of exactly 1 prints
        // a red ghost, anything else a blue one.
        ghost.GetComponent<Construcao>().materialFicticio = new Material();
        var e = go.GetComponent<Estrutura>();
        e.nomeEstrutura = name;
        e.tipoEstrutura = tipo;
        e.prefab3D = model;
        e.prefabFicticio = ghost;
        e.listaRecursos = new List<Recurso>();
        e.transfInventario = Obj("Recursos", go, Vector3.zero).transform;
        e.slotPrefabEstrutura = Obj("Modelo", go, Vector3.zero).transform;
        var d = go.GetComponent<DescarregarCarga>();
        d.slotObjeto = Obj("Slot item", go, new Vector3(0, 1.5f, 0)).transform;
        d.Canvastarget = Obj("Alvo barra", go, new Vector3(0, 2.5f, 0)).transform;
        return go;
    }

    // The saw as Serradeira expects it: the body at child 0 with the Animator and its cutting
    // clip, the blades at children 4 and 5 of the body.
    static GameObject SawModel()
    {
        GameObject root = Engine.Prefab("Serradeira modelo", typeof(Serradeira));
        root.GetComponent<Serradeira>().boolSerradeiraRoot = true;
        root.GetComponent<Serradeira>().boolAnimacaoTerminou = true;
        // The body carries a second Serradeira besides the root's, and its Animator starts
        // disabled. The clip lasts 2 s: the right blade turns on at 0.25 s and the left at 0.5 s,
        // the right turns off at 1.5 s and the left at 1.75 s, and TerminouDeCortar fires at 2 s.
        GameObject body = Obj("Corpo", root, Vector3.zero, typeof(Animator), typeof(Serradeira));
        body.GetComponent<Animator>().enabled = false;
        body.GetComponent<Animator>().clip = new AnimationClip
        {
            length = 2,
            events = new[] { (0.25f, "AtivarLaminaDir"), (0.5f, "AtivarLaminaEsq"), (1.5f, "DesativarLaminaDir"), (1.75f, "DesativarLaminaEsq"), (2f, "TerminouDeCortar") }
                .Select(e => new AnimationEvent { time = e.Item1, functionName = e.Item2 }).ToArray(),
        };
        foreach (string part in new[] { "Base", "Mesa", "Motor", "Guia", "Lamina dir", "Lamina esq" })
        {
            // Children are created in list order, so "Lamina dir" is child 4 and "Lamina esq" is
            // child 5. Only the blades get an Animator.
            Obj(part, body, Vector3.zero, part.StartsWith("Lamina") ? new[] { typeof(Animator) } : new Type[0]);
        }
        body.transform.GetChild(4).GetComponent<Animator>().enabled = false;
        body.transform.GetChild(5).GetComponent<Animator>().enabled = false;
        return root;
    }

    /// <summary>
    /// Returns the first object with that exact name in SceneObjects order, or null if none has it.
    /// Shared names such as "Slots" or "Titulo" resolve to the first match.
    /// </summary>
    public GameObject Find(string name) => Engine.SceneObjects.FirstOrDefault(o => o.name == name);

    public string Run(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) { return ""; }
        // Reads an optional count at word i and defaults to 1 when it is absent. For example,
        // "axis 1 0 30" runs 30 frames with horizontal 1 and vertical 0.
        int Count(int i) => w.Length > i ? int.Parse(w[i]) : 1;
        switch (w[0])
        {
            case "axis":
            case "run":
                // "run" is "axis" with LeftShift held. Both need two number words after the
                // command.
                Frames(Count(3), float.Parse(w[1]), float.Parse(w[2]), w[0] == "run" ? KeyCode.LeftShift : KeyCode.None);
                break;
            case "key":
                Frames(Count(2), 0, 0, Enum.Parse<KeyCode>(w[1]));
                break;
            case "wait":
                Frames(Count(1), 0, 0, KeyCode.None);
                break;
            case "mouse":
                // Every word after "mouse" is joined back into one name, so names with spaces such
                // as "Main Camera" still resolve. An unknown name sets mouseOver to null.
                mouseOver = w[1] == "none" ? null : Find(string.Join(" ", w.Skip(1)));
                Frames(1, 0, 0, KeyCode.None);
                break;
            case "rclick":
                Frames(1, 0, 0, KeyCode.None, true);
                break;
            case "click":
                Click(w[1], w.Length > 2 ? int.Parse(w[2]) : 0);
                Frames(1, 0, 0, KeyCode.None);
                break;
            default:
                // An unknown command runs no frame and returns no screen, only the line echoed
                // back.
                return "? " + line + "\n";
        }
        return Screen();
    }

    void Frames(int n, float horizontal, float vertical, KeyCode key, bool rightClick = false)
    {
        // The loop stops early as soon as Application.isPlaying turns false.
        for (int i = 0; i < n && Application.isPlaying; i++)
        {
            // Input is rebuilt on every frame. The key stays held for all n frames but is "down"
            // only on the first, so one "key I 5" opens the inventory once. The right button
            // likewise fires only on the first frame.
            Input.Clear();
            Input.horizontal = horizontal;
            Input.vertical = vertical;
            Input.rightButtonDown = rightClick && i == 0;
            if (key != KeyCode.None)
            {
                Input.held.Add(key);
                if (i == 0) { Input.down.Add(key); }
            }
            BoxCollider box = mouseOver != null ? mouseOver.GetComponent<BoxCollider>() : null;
            // The pointer aims at the object's position plus its box centre. For Bancada that is
            // (6,0,0)+(0,0.75,0) = (6,0.75,0) on screen. With nothing hovered, it sits at (-1,-1),
            // off the screen.
            Input.mousePosition = mouseOver == null ? new Vector3(-1, -1, 0)
                : Camera.main.WorldToScreenPoint(mouseOver.transform.position + (box != null ? box.center : Vector3.zero));
            Engine.Frame();
        }
    }

    // A click as the EventSystem makes it: only on what is visible.
    void Click(string target, int index)
    {
        // "slot" and "slotE" take an index that defaults to 0. A click on an index past the last
        // slot, or in a hidden panel, does nothing.
        Transform slots = target == "slot" ? inventario.contentPlayer : target == "slotE" ? inventario.contentEstrutura : null;
        if (slots != null)
        {
            if (index < slots.childCount && slots.gameObject.activeInHierarchy)
            {
                slots.GetChild(index).GetComponent<SlotInventarioUI>().slotSelec();
            }
            return;
        }
        // TransfereRecurso_p_Estrutura and FecharInventarioPlayer need the player panel to be
        // visible. Every other method needs the structure panel.
        GameObject panel = target == "TransfereRecurso_p_Estrutura" || target == "FecharInventarioPlayer" ? panelPlayer : panelEstrutura;
        // Any other target must be the name of a public, parameterless method of btnInventario. An
        // unknown name is ignored. Every handler runs on the player panel's btnInventario.
        MethodInfo handler = typeof(btnInventario).GetMethod(target);
        if (handler != null && panel.activeInHierarchy)
        {
            handler.Invoke(panelPlayer.GetComponent<btnInventario>(), null);
        }
    }

    public string Screen()
    {
        var lines = new List<string>();
        UILines(canvas.transform, 0, lines);
        Player p = player.GetComponent<Player>();
        string world = "jogador " + player.transform.position + " mao: " + Model(p.transfItemNaMao)
            + (p.transfMaoDireita.childCount > 1 ? " marreta" : "");
        foreach (DescarregarCarga mesa in Engine.SceneObjects.Select(o => o.GetComponent<DescarregarCarga>()).Where(d => d != null))
        {
            world += " | " + mesa.name + " " + mesa.transform.position + ": " + Model(mesa.slotObjeto);
        }
        foreach (NPCController npc in Engine.SceneObjects.Select(o => o.GetComponent<NPCController>()).Where(n => n != null))
        {
            // The states are checked in order: paid first, then being served, then standing
            // exactly on the last waypoint, which means waiting. Anything else counts as still
            // arriving.
            string estado = npc.missaoCumprida ? "pago, saindo" : npc.emAtendimento ? "em atendimento"
                : npc.transform.position == npc.TransfRota.GetChild(npc.TransfRota.childCount - 1).position ? "esperando" : "chegando";
            world += " | cliente " + npc.transform.position + " " + Model(npc.slotItemMao) + " " + estado;
        }
        lines.Add(world);
        return string.Join("\n", lines) + "\n";
    }

    // What a slot or hand shows: its model, or the structure carried with its ghost's colour.
    static string Model(Transform slot)
    {
        // An empty slot prints "vazia". A plain model prints its name without "(Clone)".
        if (slot.childCount == 0) { return "vazia"; }
        Transform child = slot.GetChild(0);
        Estrutura estrutura = child.GetComponent<Estrutura>();
        // A carried structure prints its own name. The ghost colour is added only when the first
        // child of its model slot has a Construcao.
        if (estrutura == null || estrutura.slotPrefabEstrutura.childCount == 0) { return child.name.Replace("(Clone)", ""); }
        Construcao ghost = estrutura.slotPrefabEstrutura.GetChild(0).GetComponent<Construcao>();
        return child.name + (ghost == null ? "" : ghost.materialFicticio.color.r == 1 ? " (fantasma vermelho)" : " (fantasma azul)");
    }

    // Each visible text and sprite under the canvas; an event notice is shown once, when it appears.
    void UILines(Transform t, int depth, List<string> lines)
    {
        // An inactive child is skipped together with its whole subtree.
        foreach (Transform child in Enumerable.Range(0, t.childCount).Select(t.GetChild).ToList())
        {
            GameObject go = child.gameObject;
            // HashSet.Add returns false once a notice has been printed, so each notice appears on
            // one screen only.
            if (!go.activeInHierarchy || (go.name == "Evento(Clone)" && !noticesShown.Add(go))) { continue; }
            // A sprite is shown on one line with the texts of its children, as a slot with its amount.
            Image image = go.GetComponent<Image>();
            var parts = new List<string>();
            // Fill below 1 is shown as a percentage, so 0.5 prints "[barra reparo] 50%".
            if (image?.sprite != null) { parts.Add("[" + image.sprite.name + "]" + (image.fillAmount < 1 ? $" {image.fillAmount:0%}" : "")); }
            foreach (GameObject o in image?.sprite == null ? new[] { go } : new[] { go }.Concat(Enumerable.Range(0, child.childCount).Select(i => child.GetChild(i).gameObject)))
            {
                // Trim runs before the replacement. "Madeira: 2\nMetal: 1\n" therefore prints as
                // "Madeira: 2 / Metal: 1", with no trailing separator.
                parts.Add((o.GetComponent<Text>()?.text ?? o.GetComponent<TextMeshProUGUI>()?.text ?? "").Trim().Replace("\n", " / "));
            }
            string line = string.Join(" ", parts.Where(s => s != ""));
            // Each level of depth indents the line by two spaces.
            if (line != "") { lines.Add(new string(' ', 2 * depth) + line); }
            // A sprite's line already holds its direct children's texts, so recursion happens only
            // under objects without a sprite.
            if (image?.sprite == null) { UILines(child, depth + 1, lines); }
        }
    }
}
