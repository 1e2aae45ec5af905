using UnityEngine;

/// <summary>
/// The human player: moves with A/D and jumps with W; power-up effects last until the rally
/// restarts, when GerenciadorDePartidas puts the recorded originals back.
/// </summary>
public class Jogador : MonoBehaviour
{
    public int TimeEscolhido;

    public float Velocidade;

    public float Pulo;

    public GameObject Mao;

    public bool MaoQuebrada;

    public bool Congelado;

    public bool Explodido;

    Rigidbody2D rb;

    Vector2 posicaoInicial;

    float velocidadeOriginal;

    float puloOriginal;

    Vector3 tamanhoOriginal;

    Vector2 velocidadeReservada;

    public Vector2 PegarPosicaoInicial()
    {
        return posicaoInicial;
    }

    public Vector2 PegarVelocidade()
    {
        return velocidadeReservada;
    }

    public void ResetarVelocidade()
    {
        Velocidade = velocidadeOriginal;
    }

    public void ResetarPulo()
    {
        Pulo = puloOriginal;
    }

    public void ResetarTamanho()
    {
        transform.localScale = tamanhoOriginal;
    }

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        posicaoInicial = transform.position;
        velocidadeOriginal = Velocidade;
        puloOriginal = Pulo;
        tamanhoOriginal = transform.localScale;
    }

    void Update()
    {
        // As in Bola, the velocity is saved only while simulated, for resuming after a pause.
        if (!rb.isKinematic)
        {
            velocidadeReservada = rb.velocity;
        }

        Mao.SetActive(!MaoQuebrada);

        if (Congelado || Explodido || rb.isKinematic) return;

        float direcao = 0;
        if (Input.GetKey(KeyCode.A)) direcao--;
        if (Input.GetKey(KeyCode.D)) direcao++;

        rb.velocity = new Vector2(direcao * Velocidade, rb.velocity.y);

        // Jumps only when not already moving up or down.
        if (Input.GetKey(KeyCode.W) && rb.velocity.y == 0)
        {
            rb.AddForce(new Vector2(0, Pulo));
        }
    }
}
