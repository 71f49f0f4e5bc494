/*
 * Forwards dislike-dialog calls to a wrapped Android Java ad object, passing listeners through a
 * callback wrapper.
 */
using UnityEngine;

namespace ByteDance.Union {
public sealed class AdDislike {
    private readonly AndroidJavaObject ad;

    internal AdDislike(AndroidJavaObject ad) {
        this.ad = ad;
    }

    public void ShowDislikeDialog() {
        ad.Call("showDislikeDialog");
    }

    public void SetDislikeInteractionCallback(IDislikeInteractionListener listener) {
        // The listener is wrapped before being handed to the Java method.
        var callback = new DislikeInteractionCallback(listener);
        ad.Call("setDislikeInteractionCallback", callback);
    }
}
}
