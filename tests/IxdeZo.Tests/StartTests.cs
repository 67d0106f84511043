using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace IxdeZo.Tests
{
    public class StartTests
    {
        [Fact]
        public void HostStartsGameManagerThroughThePlayerLoop()
        {
            var log = new StringWriter();
            var stdout = Console.Out;
            Console.SetOut(log);
            try
            {
                var go = Game.Boot();
                Game.Frames(2);
                Assert.Same(go.GetComponent<GameManager>(), GameManager.Instance);
                Assert.Contains("GameManager init", log.ToString());
                Assert.Contains("GameManager start", log.ToString());
                Assert.Empty(PlayerLoop.Errors);
            }
            finally
            {
                Console.SetOut(stdout);
            }
        }
    }
}
