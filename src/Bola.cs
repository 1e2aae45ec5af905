/*
 * Runs the ball: it tracks which team's side it is on, charges touches to that team, reports a
 * point when it hits layer 9, hands power-ups it passes through to the players on its side, and
 * ends a timed bounciness effect. SetarGerenciador must be called before Update or any collision,
 * because both read the match manager's Pausado and Lock flags. OnTriggerStay2D chooses the
 * current team, and the collision handler then charges or scores against it. Each frame it also
 * saves its velocity while dynamic, so the manager can restore it after a pause.
 */
using UnityEngine;

public class Bola : MonoBehaviour
{
    Rigidbody2D rb;

    /// <summary>
    /// Seconds since the last counted touch; a touch counts only after 0.2 s, so one burst of
    /// contacts is not charged twice.
    /// </summary>
    private float delay;

    /// <summary>
    /// Team whose zone the ball last stayed in; it stays null until the first OnTriggerStay2D.
    /// </summary>
    GerenciadorDeTime timeAtual;

    GameObject[] jogadores;

    Sprite spriteOriginal;

    CircleCollider2D circuloCol;

    AudioSource meuAudio;

    /// <summary>
    /// Seconds the current bounciness effect has run while unpaused.
    /// </summary>
    public float ContagemBounce;

    /// <summary>
    /// 0 on the left zone, 1 on the right; compared with TimeEscolhido to pick who receives a
    /// power-up.
    /// </summary>
    public int Area;

    /// <summary>
    /// Shared material whose bounciness of 0.5 means no effect is active; any other value counts as
    /// a running effect in Update.
    /// </summary>
    public PhysicsMaterial2D MaterialFisico;

    GerenciadorDePartidas gerenciador;

    /// <summary>
    /// Velocity from the last frame the body was dynamic; pausing makes it kinematic with zero
    /// velocity, so this keeps the pre-pause value.
    /// </summary>
    Vector2 velocidadeReservada;

    public void SetarGerenciador(GerenciadorDePartidas gerenciador)
    {
        this.gerenciador = gerenciador;
    }

    public Vector2 PegarVelocidade()
    {
        return velocidadeReservada;
    }

    void Start()
    {

        rb = GetComponent<Rigidbody2D>();
        rb.sharedMaterial = MaterialFisico;
        circuloCol = GetComponent<CircleCollider2D>();
        spriteOriginal = GetComponent<SpriteRenderer>().sprite;
        meuAudio = GetComponent<AudioSource>();

        MaterialFisico.bounciness = 0.5f;
    }

    void Update()
    {

        // Refreshed every frame because players are switched on and off, and
        // FindGameObjectsWithTag returns only active objects.
        jogadores = GameObject.FindGameObjectsWithTag("Jogador");

        delay += Time.deltaTime;

        circuloCol.sharedMaterial = MaterialFisico;

        // A power-up effect lasts about ten seconds of unpaused frames, since ContagemBounce only
        // grows while bounciness is off 0.5 and the match is not paused.
        if (ContagemBounce >= 10)
        {
            MaterialFisico.bounciness = 0.5f;
            GetComponent<SpriteRenderer>().sprite = spriteOriginal;
            ContagemBounce = 0;
        }

        if (MaterialFisico.bounciness != 0.5f)
        {
            ContagemBounce += gerenciador.Pausado ? 0 : Time.deltaTime;

            // A lower bounciness also makes the ball heavier, at 0.1 instead of the base 0.04
            // restored below.
            if (MaterialFisico.bounciness < 0.5f)
            {
                rb.mass = 0.1f;
            }
        }
        else
        {
            GetComponent<SpriteRenderer>().sprite = spriteOriginal;
            rb.mass = 0.04f;
            ContagemBounce = 0;
        }

        // Leaving the 10-unit square around the origin puts the ball back at the serve point that
        // Reiniciar also uses.
        if (transform.position.x < -10 || transform.position.x > 10 || transform.position.y > 10 || transform.position.y < -10)
        {
            transform.position = new Vector2(0, 1);
        }

        if (!rb.isKinematic)
        {
            velocidadeReservada = rb.velocity;
        }
    }
    private void OnCollisionEnter2D(Collision2D col)
    {
        // A touch counts only when the ball moves faster than 0.5 and no point is pending.
        bool podeContarToque = rb.velocity.magnitude > 0.5f && !gerenciador.Lock;

        // EntregarPonto credits the teams other than timeAtual, so the team whose side the ball is
        // on loses the rally.
        if (col.gameObject.layer == 9)
        {
            if (!gerenciador.Lock)
            {
                timeAtual.EntregarPonto();
                timeAtual.PontoMarcadoTxt.text = "Point!";
            }
        }
        else if ((delay > 0.2f) && col.gameObject.layer == 10 && (podeContarToque))
        {
            // Layers 10 and 12 each cost one touch: 3, 2, 1, 0, and a fourth touch makes -1, which
            // GerenciadorDeTime turns into a point for the opponent.
            timeAtual.Toques--;
            delay = 0;
        }
        else if ((delay > 0.2f) && col.gameObject.layer == 12 && (podeContarToque))
        {
            timeAtual.Toques--;
            delay = 0;
        }

        // Restarts the hit sound from 0.11 s on every collision.
        meuAudio.Stop();
        meuAudio.Play();
        meuAudio.time = 0.11f;
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.GetComponent<PowerUp>())
        {
            // Any power-up but SpawnarPrefab acts on each player or bot of the team on the ball's
            // side; SpawnarPrefab gets no target. The power-up is destroyed in both cases.
            if (col.GetComponent<PowerUp>().AcaoAtual != PowerUp.Acao.SpawnarPrefab)
            {
                foreach (var p in jogadores)
                {
                    Jogador meuJogador = p.GetComponent<Jogador>();

                    if (meuJogador)
                    {
                        if (meuJogador.TimeEscolhido == Area)
                        {
                            col.GetComponent<PowerUp>().AoColidir(p);
                        }
                    }

                    Bot meuBot = p.GetComponent<Bot>();

                    if (meuBot)
                    {
                        if (meuBot.TimeEscolhido == Area)
                        {
                            col.GetComponent<PowerUp>().AoColidir(p);
                        }
                    }
                }
            }
            else
            {
                col.GetComponent<PowerUp>().AoColidir(null);
            }

            Destroy(col.gameObject);
        }
    }
    private void OnTriggerStay2D(Collider2D col)
    {
        if (col.name == "Esquerdo")
        {
            if (!gerenciador.Lock)
            {
                Area = 0;
                // When the ball crosses to a new zone, the team it leaves gets its 3 touches back.
                if (timeAtual && timeAtual != col.GetComponent<GerenciadorDeTime>()) timeAtual.Toques = 3;
                timeAtual = col.GetComponent<GerenciadorDeTime>();
            }
        }
        if (col.name == "Direito")
        {
            if (!gerenciador.Lock)
            {
                Area = 1;
                if (timeAtual && timeAtual != col.GetComponent<GerenciadorDeTime>()) timeAtual.Toques = 3;
                timeAtual = col.GetComponent<GerenciadorDeTime>();
            }
        }
    }
}
