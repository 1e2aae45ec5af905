using UnityEngine;

/// <summary>
/// A computer player: while the ball is over its side it runs toward it and jumps when the ball is
/// above it within reach; otherwise it stands.
/// </summary>
public class Bot : MonoBehaviour
{
    public int TimeEscolhido;

    public float Velocidade;

    public float Pulo;

    public GameObject Mao;

    public bool MaoQuebrada;

    public bool Congelado;

    public bool Explodido;

    Rigidbody2D rb;

    Bola bola;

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

    public float PegarVelocidadeOriginal()
    {
        return velocidadeOriginal;
    }

    public float PegarPuloOriginal()
    {
        return puloOriginal;
    }

    public Vector3 PegarTamanhoOriginal()
    {
        return tamanhoOriginal;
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
        bola = FindObjectOfType<Bola>();
        posicaoInicial = transform.position;
        velocidadeOriginal = Velocidade;
        puloOriginal = Pulo;
        tamanhoOriginal = transform.localScale;
    }

    void Update()
    {
        if (!rb.isKinematic)
        {
            velocidadeReservada = rb.velocity;
        }

        Mao.SetActive(!MaoQuebrada);

        if (Congelado || Explodido || rb.isKinematic) return;

        if (bola.Area != TimeEscolhido)
        {
            rb.velocity = new Vector2(0, rb.velocity.y);
            return;
        }

        float distancia = bola.transform.position.x - transform.position.x;

        rb.velocity = new Vector2(System.Math.Sign(distancia) * Velocidade, rb.velocity.y);

        // Within reach: less than 1 unit to the side, above it, and not already in the air.
        if (Mathf.Abs(distancia) < 1 && bola.transform.position.y > transform.position.y && rb.velocity.y == 0)
        {
            rb.AddForce(new Vector2(0, Pulo));
        }
    }
}
