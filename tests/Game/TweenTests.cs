using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Xunit;

namespace GameTests
{
    /// <summary>The tween stand-in: tweens play on the frame clock (0.02 s a frame) and fire their callbacks.</summary>
    public class TweenTests
    {
        [Fact]
        public void DOScaleReachesItsEndOverItsDurationAndCompletesOnce()
        {
            Engine.Reset();
            Transform t = new GameObject("scaled").transform;
            int completed = 0;
            t.DOScale(2f, 0.2f).OnComplete(() => completed++);
            Engine.RunFrames(5);
            Assert.Equal(1.5f, t.localScale.x, 2);
            Assert.Equal(0, completed);
            Engine.RunFrames(6);
            Assert.Equal(new Vector3(2f, 2f, 2f), t.localScale);
            Engine.RunFrames(10);
            Assert.Equal(1, completed);
        }

        [Fact]
        public void SequenceRunsItsStepsAndCallbacksInOrderAfterItsIntervals()
        {
            Engine.Reset();
            Transform t = new GameObject("moved").transform;
            List<string> log = new List<string>();
            Sequence s = DOTween.Sequence();
            s.AppendCallback(() => log.Add("start"));
            s.AppendInterval(0.1f);
            s.Append(t.DOLocalMoveX(1f, 0.1f));
            s.AppendCallback(() => log.Add("moved to " + t.localPosition.x));
            s.OnComplete(() => log.Add("done"));
            Engine.RunFrames(4);
            Assert.Equal(new[] { "start" }, log);
            Assert.Equal(0f, t.localPosition.x);
            Engine.RunFrames(4);
            Assert.InRange(t.localPosition.x, 0.1f, 0.9f);
            Engine.RunFrames(4);
            Assert.Equal(new[] { "start", "moved to 1", "done" }, log);
        }

        [Fact]
        public void SequenceWithLoopsRepeatsItsCallbacksThatManyTimes()
        {
            Engine.Reset();
            int fired = 0;
            DOTween.Sequence().AppendCallback(() => fired++).AppendInterval(0.1f).SetLoops(3);
            Engine.RunFrames(1);
            Assert.Equal(1, fired);
            Engine.RunFrames(6);
            Assert.Equal(2, fired);
            Engine.RunFrames(20);
            Assert.Equal(3, fired);
        }

        [Fact]
        public void KilledDestroyedOrResetTweensStopWithoutCompleting()
        {
            Engine.Reset();
            Transform killed = new GameObject("killed").transform;
            GameObject gone = new GameObject("gone");
            int completed = 0;
            Tween k = killed.DOLocalMoveX(1f, 0.2f).OnComplete(() => completed++);
            gone.transform.DOScale(0f, 0.2f).OnComplete(() => completed++);
            Sequence s = DOTween.Sequence().AppendInterval(0.1f).AppendCallback(() => completed++);
            Engine.RunFrames(2);
            k.Kill();
            s.Kill();
            Object.Destroy(gone);
            float x = killed.localPosition.x;
            Engine.RunFrames(20);
            Assert.Equal(x, killed.localPosition.x);
            killed.DOLocalMoveX(1f, 0.2f).OnComplete(() => completed++);
            Engine.Reset();
            Engine.RunFrames(20);
            Assert.Equal(0, completed);
        }
    }
}
