/*
 * Builds a fresh scene for the game scripts and returns handles to it. It first empties the scene
 * list, then creates the match manager with two sides, the ball, the floor, one human and three
 * bots, the UI windows, the audio controls and the camera, and fills the manager's public fields
 * with them. The static helpers advance time in 0.05 s frames or press a key for one frame. Sobre
 * and Bater fake physics callbacks on the ball of the instance that Montar returned, so Montar
 * must run before them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

/// <summary>
/// Builds the objects the scripts expect, as the scene does in Unity, and hands back what a host
/// needs to reach.
/// </summary>
public class Cena
{
    /// <summary>
    /// The match manager on the "Partida" object; Montar fills its public fields below.
    /// </summary>
    public GerenciadorDePartidas Partida;

    public Bola Bola;

    public GameObject Chao;

    public GerenciadorDeTime Esquerdo;

    public GerenciadorDeTime Direito;

    public Jogador Humano;

    /// <summary>
    /// Three bots. Indices 0 and 1 play for team 0 and index 2 for team 1, the human's team.
    /// </summary>
    public Bot[] Bots;

    public Cam Camera;

    public static Cena Montar()
    {
        // Without this, objects left over from an earlier Montar would stay in the scene list, and
        // FindObjectOfType could return an old ball.
        Motor.LimparCena();

        Cena cena = new Cena();

        GameObject partida = new GameObject("Partida");
        // The chained assignment stores the component both in the Cena and in p, which the rest of
        // the method uses.
        GerenciadorDePartidas p = cena.Partida = partida.AddComponent<GerenciadorDePartidas>();
        // The sides are children of "Partida" at x = -4 and x = 4, so their active state in the
        // scene also depends on it.
        cena.Esquerdo = Lado("Esquerdo", -4, partida);
        cena.Direito = Lado("Direito", 4, partida);

        GameObject bola = new GameObject("Bola");
        bola.transform.position = new Vector2(0, 1);
        // Here AddForce scales by 0.02 / mass, so on this ball a force of 100 adds 100 × 0.5 = 50
        // to the velocity.
        bola.AddComponent<Rigidbody2D>().mass = 0.04f;
        bola.AddComponent<CircleCollider2D>();
        bola.AddComponent<SpriteRenderer>().sprite = new Sprite();
        bola.AddComponent<AudioSource>();
        cena.Bola = bola.AddComponent<Bola>();
        cena.Bola.MaterialFisico = new PhysicsMaterial2D();

        // The floor has nothing but its Transform; Program and the tests only pass it to Bater as
        // the object the ball hits.
        cena.Chao = new GameObject("Chao") { layer = 9 };

        // The menu comes first: the human shows up with Jogar.
        cena.Humano = Corpo<Jogador>(2, 10, out GameObject mao);
        // The hand is the child that Corpo creates, on layer 10 for the human and on layer 12 for
        // the bots.
        cena.Humano.Mao = mao;
        cena.Humano.TimeEscolhido = 1;
        cena.Humano.Velocidade = 5;
        cena.Humano.Pulo = 400;
        p.Jogador = cena.Humano.gameObject;
        // The human starts hidden. The LobbyEJogar test expects it active at x = 2 after Jogar.
        p.Jogador.SetActive(false);

        // Starting x of each bot: both team 0 bots sit left of centre and the team 1 bot sits at x
        // = 3.
        float[] posicoes = { -2, -3, 3 };
        cena.Bots = new Bot[3];
        // Jogadores holds the same bots in the same order as cena.Bots.
        p.Jogadores = new GameObject[3];

        for (int i = 0; i < 3; i++)
        {
            Bot bot = cena.Bots[i] = Corpo<Bot>(posicoes[i], 12, out mao);
            bot.Mao = mao;
            // i = 0 and 1 give team 0; i = 2 gives team 1.
            bot.TimeEscolhido = i < 2 ? 0 : 1;
            bot.Velocidade = 4;
            bot.Pulo = 400;
            p.Jogadores[i] = bot.gameObject;
        }

        // The menu is the only window not made through Janela, so it is the only one that starts
        // active.
        p.UIMenu = new GameObject("UIMenu");
        p.UILobby = Janela("UILobby");
        p.UIJogo = Janela("UIJogo");
        p.PainelPausa = Janela("PainelPausa");
        p.PainelOpcoes = Janela("PainelOpcoes");
        p.PainelVitoria = Janela("PainelVitoria");
        // With a null parent these texts are root objects.
        p.Contador = Texto("Contador", null);
        p.NumeroDeJogadoresTxt = Texto("NumeroDeJogadoresTxt", null);
        p.MeuMixer = new AudioMixer();

        p.TMute = new GameObject("TMute").AddComponent<Toggle>();
        // Each listener drops the new value and calls the handler with no argument. The controls
        // fire only when a value really changes.
        p.TMute.onValueChanged.AddListener(v => p.Mutar());
        p.Master = new GameObject("Master").AddComponent<Slider>();
        p.Master.onValueChanged.AddListener(v => p.VolumeMaster());
        p.Musica = new GameObject("Musica").AddComponent<Slider>();
        p.Musica.onValueChanged.AddListener(v => p.VolumeMusica());
        p.FX = new GameObject("FX").AddComponent<Slider>();
        p.FX.onValueChanged.AddListener(v => p.VolumeFX());

        cena.Camera = new GameObject("Camera").AddComponent<Cam>();
        // The camera follows the ball's transform. The Camera test expects the ball position plus
        // this offset.
        cena.Camera.MeuObjeto = bola.transform;
        cena.Camera.Offset = new Vector3(0, 0, -10);

        return cena;
    }

    // Plays frames of 0.05 s for the given time.
    public static void Quadros(float segundos)
    {
        // The frame count is segundos × 20, rounded: 0.25 s gives 5 frames and 1.9 s gives 38.
        // Anything under 0.025 s plays no frame.
        for (int i = 0; i < System.Math.Round(segundos * 20); i++) Motor.Quadro(0.05f);
    }

    // A key pressed for one frame.
    public static void Tecla(KeyCode tecla)
    {
        // Segurar marks the key both as held and as new, so GetKey and GetKeyDown both see it
        // during this one frame. The frame clears the new set, and the key is released only after
        // the frame.
        Motor.Segurar(tecla);
        Motor.Quadro(0.05f);
        Motor.Soltar(tecla);
    }

    // What the physics would report: the ball over a side, and the ball hitting something.
    public void Sobre(GerenciadorDeTime lado)
    {
        // The message goes to every behaviour on the ball, not to the side. A behaviour without
        // the method is skipped.
        Bola.gameObject.SendMessage("OnTriggerStay2D", lado.GetComponent<Collider2D>());
    }

    public void Bater(GameObject objeto)
    {
        // Only gameObject is set on the collision. The call runs at once, outside any frame.
        Bola.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = objeto });
    }

    static GerenciadorDeTime Lado(string nome, float x, GameObject partida)
    {
        GameObject lado = new GameObject(nome);
        lado.transform.parent = partida.transform;
        lado.transform.position = new Vector2(x, 0);
        // Sobre finds this collider with GetComponent<Collider2D> and passes it along.
        lado.AddComponent<Collider2D>();

        GerenciadorDeTime time = lado.AddComponent<GerenciadorDeTime>();
        time.PontosTxt = Texto("Pontos", lado);
        time.PontoMarcadoTxt = Texto("Ponto", lado);
        // Three separate "Toque" markers under the side; Program counts how many are active.
        time.ConjuntoDosToques = new[] { Texto("Toque", lado).gameObject, Texto("Toque", lado).gameObject, Texto("Toque", lado).gameObject };
        return time;
    }

    /// <summary>
    /// The new() constraint is there because AddComponent&lt;T&gt; requires it. Each body starts at
    /// y = -1 and is tagged "Jogador".
    /// </summary>
    static T Corpo<T>(float x, int camadaDaMao, out GameObject mao) where T : MonoBehaviour, new()
    {
        GameObject corpo = new GameObject(typeof(T).Name) { tag = "Jogador" };
        corpo.transform.position = new Vector2(x, -1);
        corpo.AddComponent<Rigidbody2D>();

        // The hand is a child, so moving or deactivating the body carries it along.
        mao = new GameObject("Mao") { layer = camadaDaMao };
        mao.transform.parent = corpo.transform;
        return corpo.AddComponent<T>();
    }

    static GameObject Janela(string nome)
    {
        GameObject janela = new GameObject(nome);
        // Every window except UIMenu is hidden at the start.
        janela.SetActive(false);
        return janela;
    }

    static Text Texto(string nome, GameObject pai)
    {
        GameObject texto = new GameObject(nome);
        // A null pai leaves the text at the root.
        texto.transform.parent = pai?.transform;
        return texto.AddComponent<Text>();
    }
}
