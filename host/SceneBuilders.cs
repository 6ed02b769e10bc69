// The game's scenes and prefabs as the editor saves them: the host and the tests register them here.
using UnityEngine;
using UnityEngine.SceneManagement;

public static class SceneBuilders
{
    public static void Register()
    {
        SceneManager.Register("Menu", MenuScene.Build);
        SceneManager.Register("Game", GameScene.Build);

        GameObject dust = new GameObject("TyreDust");
        dust.AddComponent<ParticleSystem>();
        Resources.Register("Effects/TyreDust", dust);
    }
}
