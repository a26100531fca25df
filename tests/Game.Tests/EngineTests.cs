using UnityEngine;
using Xunit;

public class EngineTests
{
    [Fact]
    public void GameBehaviourRunsThroughTheFrameLoop()
    {
        using (var host = TestHost.Start())
        {
            var go = GameHost.Create("Spinner", null, typeof(Rotate));
            go.SetActive(true);
            host.Execute("wait 0.5");
            Assert.InRange(go.transform.eulerAngles.y, 45f, 55f);
            Assert.Null(host.Execute("quit"));
            Assert.True(host.Quit);
        }
    }

    [Fact]
    public void DestroyedObjectIsNullAfterTheFrame()
    {
        using (var host = TestHost.Start())
        {
            var go = GameHost.Create("Spinner", null, typeof(Rotate));
            go.SetActive(true);
            var clone = Object.Instantiate(go);
            Assert.NotNull(clone.GetComponent<Rotate>());
            Object.Destroy(clone);
            Assert.True(clone != null);
            host.Execute("frames 1");
            Assert.True(clone == null);
            Assert.True(go != null);
        }
    }
}
