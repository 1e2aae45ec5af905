// Stand-in for Unity: the host's part. It plays frames, empties the scene and holds keys down.
using System.Linq;

namespace UnityEngine
{
    public static class Motor
    {
        // One frame: Start on each active behaviour not yet started, then Update, then LateUpdate.
        public static void Quadro(float deltaTime)
        {
            Time.deltaTime = deltaTime;

            var ativos = GameObject.cena.Where(g => g.ativoNaCena).SelectMany(g => g.componentes.OfType<MonoBehaviour>()).ToList();

            foreach (var mb in ativos.Where(mb => !mb.iniciado))
            {
                mb.iniciado = true;
                mb.Chamar("Start");
            }

            foreach (var metodo in new[] { "Update", "LateUpdate" })
            {
                foreach (var mb in ativos.Where(mb => mb && mb.gameObject.ativoNaCena))
                {
                    mb.Chamar(metodo);
                }
            }

            Input.novas.Clear();
        }

        public static void LimparCena()
        {
            GameObject.cena.Clear();
        }

        public static void Segurar(KeyCode tecla)
        {
            if (Input.seguradas.Add(tecla)) Input.novas.Add(tecla);
        }

        public static void Soltar(KeyCode tecla)
        {
            Input.seguradas.Remove(tecla);
        }
    }
}
