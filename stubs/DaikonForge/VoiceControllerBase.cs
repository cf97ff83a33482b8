// Stand-in for the DaikonForge VoIP plug-in: its microphone, codec and speaker are devices and are
// not rebuilt. Speak takes the microphone's place, and received the speaker's.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DaikonForge.VoIP
{
    public abstract class VoiceControllerBase : MonoBehaviour
    {
        /// <summary>The frames that reached this controller, in the order they came.</summary>
        public readonly List<VoicePacketWrapper> received = new List<VoicePacketWrapper>();

        public abstract bool IsLocal { get; }

        protected abstract void OnAudioDataEncoded(VoicePacketWrapper encodedFrame);

        /// <summary>An encoded frame from the microphone: only a local controller sends it on.</summary>
        public void Speak(VoicePacketWrapper encodedFrame)
        {
            if (IsLocal) OnAudioDataEncoded(encodedFrame);
        }

        public void ReceiveAudioData(VoicePacketWrapper encodedFrame) { received.Add(encodedFrame); }
    }

    public class VoicePacketWrapper
    {
        public int Index;
        public int Frequency;
        public byte[] RawData;

        public VoicePacketWrapper(int index, int frequency, byte[] rawData)
        {
            Index = index;
            Frequency = frequency;
            RawData = rawData;
        }

        public VoicePacketWrapper(byte[] headers, byte[] rawData)
            : this(BitConverter.ToInt32(headers, 0), BitConverter.ToInt32(headers, 4), rawData) { }

        public byte[] ObtainHeaders()
        {
            byte[] headers = new byte[8];
            BitConverter.GetBytes(Index).CopyTo(headers, 0);
            BitConverter.GetBytes(Frequency).CopyTo(headers, 4);
            return headers;
        }

        /// <summary>Nothing is pooled here: the header array is left to the garbage collector.</summary>
        public void ReleaseHeaders() { }
    }
}
