using UnityEngine;

namespace Start
{
    public static partial class Scenes
    {
        // The roster's parts of the Game scene: the reviver that may bring a fallen survivor back
        // once a wave (off until something switches it on, as the tutorial does), the base's
        // cemetery with a grave for each survivor lost, and the bubble over a new survivor's portrait.
        static partial void GameRoster(GameObject camera, RectTransform canvas)
        {
            new GameObject("Reviver").AddComponent<Reviver>()
                .Set("chance", 0.5f)
                .Set("effectPrefab", EngineLoop.NewPrefab("Revive Effect", typeof(SpriteRenderer)));

            var cemetery = new GameObject("Base Cemetery");
            cemetery.transform.position = new Vector3(8f, 22f, 0f);
            var graves = new GameObject[4];
            for (var i = 0; i < graves.Length; i++)
            {
                graves[i] = new GameObject("Grave " + (i + 1), typeof(SpriteRenderer));
                graves[i].transform.SetParent(cemetery.transform, false);
                graves[i].transform.localPosition = new Vector3(i, 0f, 0f);
            }
            cemetery.AddComponent<BaseCemetery>()
                .Set("graveSprites", new[] { RunBlankSprite(), RunBlankSprite() })
                .Set("graves", graves)
                .Set("tweenDelay", 0.5f)
                .Set("tweenDuration", 0.5f)
                .Set("tweenEase", DG.Tweening.Ease.OutBack);

            var bubble = UI("New Survivor Bubble", canvas, new Vector2(300f, 100f));
            bubble.gameObject.AddComponent<CanvasGroup>();
            Text("New Survivor", bubble);
            bubble.gameObject.AddComponent<NewSurvivorInfoBubble>()
                .Set("tweenSetting", PanelTween(0.2f, 0.2f))
                .Set("bubbleStayDuration", 3f);
        }
    }
}
