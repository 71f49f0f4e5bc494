/*
 * Checks NetService against a local GameServer. A sent message reaches the server, and the answer
 * is dispatched to listeners only inside NetService.Update. A server push reaches the listener
 * named after its message, and without server.txt nothing is sent or dispatched. ConnectTo must
 * run before any send, since it resets the engine, makes a fresh persistent folder whose
 * server.txt names the server's port, and then calls Init; WaitFor then drives Update in a loop.
 * Listeners are removed in finally because EventEngine.Instance is shared across tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using GameMain;
using Google.Protobuf;
using LocalServer;
using QualeZo;
using UnityEngine;
using Xunit;

namespace GameTests
{
    public class NetTests
    {
        /// <summary>Points NetService at the server through server.txt in a fresh persistent folder.</summary>
        static void ConnectTo(GameServer server)
        {
            Engine.Reset();
            // A new folder per call keeps one test's server.txt from being read by another.
            Engine.persistentDataPath = Path.Combine(Path.GetTempPath(), "pool-net-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Engine.persistentDataPath);
            File.WriteAllText(Path.Combine(Engine.persistentDataPath, "server.txt"), "127.0.0.1:" + server.Port);
            NetService.Instance.Init();
        }

        /// <summary>Runs NetService.Update until done, for at most about 2 s of socket I/O.</summary>
        static bool WaitFor(Func<bool> done)
        {
            // Update runs before done is checked, because dispatch to listeners happens in Update;
            // after 1000 tries with 10 ms pauses it gives up and returns false.
            for (int i = 0; i < 1000; i++)
            {
                NetService.Instance.Update();
                if (done())
                {
                    return true;
                }
                Thread.Sleep(10);
            }
            return false;
        }

        [Fact]
        public void ASentTosIsAnsweredWithItsTocWhichReachesEveryListenerOfItOnlyInUpdate()
        {
            using (GameServer server = new GameServer())
            {
                ConnectTo(server);
                List<string> got = new List<string>();
                // One callback serves both event ids and prints the id's name, so the order in got
                // shows which id was dispatched first.
                EventCallback effect = (id, content) =>
                {
                    game_table_effect_syn_toc toc = (game_table_effect_syn_toc)content;
                    got.Add((EventID)id + " " + toc.EffectType + " " + toc.EffectId + " " + toc.PotName);
                };
                EventEngine.Instance.AddEventListener(EventID.SYN_EFFECT, effect);
                EventEngine.Instance.AddEventListener(EventID.EE_TABLE_EFFECT, effect);
                try
                {
                    game_table_effect_syn_tos sent = new game_table_effect_syn_tos { EffectType = 1, EffectId = 12, PotName = "pot3" };
                    NetService.Instance.Send(sent, true);
                    // Only the server's list is polled here, with no Update call, so the send must
                    // reach the server without Update.
                    for (int i = 0; i < 1000 && server.Received.Count == 0; i++)
                    {
                        Thread.Sleep(10);
                    }
                    Assert.Equal(new IMessage[] { sent }, server.Received);
                    // The answer has had time to arrive, but with no Update yet no listener may
                    // have been called.
                    Thread.Sleep(50);
                    Assert.Empty(got);
                    Assert.True(WaitFor(() => got.Count == 2));
                    // The single answer reaches both listened ids, SYN_EFFECT before
                    // EE_TABLE_EFFECT.
                    Assert.Equal(new[] { "SYN_EFFECT 1 12 pot3", "EE_TABLE_EFFECT 1 12 pot3" }, got);
                }
                finally
                {
                    EventEngine.Instance.RemoveEventListener(EventID.SYN_EFFECT, effect);
                    EventEngine.Instance.RemoveEventListener(EventID.EE_TABLE_EFFECT, effect);
                }
            }
        }

        [Fact]
        public void APushedMessageReachesTheListenerNamedAfterIt()
        {
            using (GameServer server = new GameServer())
            {
                ConnectTo(server);
                List<object> got = new List<object>();
                EventCallback listener = (id, content) => got.Add(content);
                EventEngine.Instance.AddEventListener(EventID.game_snk_yield_ball_toc, listener);
                try
                {
                    NetService.Instance.Send(new game_snk_yield_ball_tos(), true);
                    // The answer to this send comes first and is an empty message, as got[0]
                    // shows.
                    Assert.True(WaitFor(() => got.Count == 1));
                    game_snk_yield_ball_toc pushed = new game_snk_yield_ball_toc { Step = 2, HitPos = 5, GoalType = 1 };
                    pushed.Status.Add(new Vec3 { X = 1.5f, Y = -2f, Z = 0.25f });
                    pushed.PotNum.Add(new[] { -1, 3 });
                    // An unrequested push with its repeated fields filled must arrive equal, field
                    // by field, to what was pushed.
                    server.Push(pushed);
                    Assert.True(WaitFor(() => got.Count == 2));
                    Assert.Equal(new game_snk_yield_ball_toc(), got[0]);
                    Assert.Equal(pushed, got[1]);
                }
                finally
                {
                    EventEngine.Instance.RemoveEventListener(EventID.game_snk_yield_ball_toc, listener);
                }
            }
        }

        [Fact]
        public void WithoutServerTxtItStaysOfflineAndDropsWhatIsSent()
        {
            // No Engine.Reset or ConnectTo here: the folder is new and has no server.txt.
            Engine.persistentDataPath = Path.Combine(Path.GetTempPath(), "pool-net-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Engine.persistentDataPath);
            using (GameServer server = new GameServer())
            {
                List<object> got = new List<object>();
                EventCallback listener = (id, content) => got.Add(content);
                EventEngine.Instance.AddEventListener(EventID.game_snk_yield_ball_toc, listener);
                try
                {
                    // A new NetService is used, so this test does not use the shared instance's
                    // connection.
                    NetService service = new NetService();
                    service.Init();
                    service.Send(new game_snk_yield_ball_tos(), true);
                    // The pause gives a send time to reach the server before both lists are
                    // checked empty.
                    Thread.Sleep(200);
                    service.Update();
                    Assert.Empty(server.Received);
                    Assert.Empty(got);
                }
                finally
                {
                    EventEngine.Instance.RemoveEventListener(EventID.game_snk_yield_ball_toc, listener);
                }
            }
        }
    }
}
