/*
 * Sends encoded voice frames over Photon to players near the local player, and plays back frames
 * that arrive through the VoiceChat RPC. Senders pass headers and raw bytes; receivers rebuild the
 * packet from them.
 */
using UnityEngine;

using DaikonForge.VoIP;
using Opencoding.Console;

public class PhotonVoiceChat : VoiceControllerBase {
    private const float DistanceToSend = 40;
	[SerializeField]
	PhotonView _photonView;

	protected override void OnAudioDataEncoded(VoicePacketWrapper encodedFrame)
	{
		if(WorldController.I != null && WorldController.I.Player != null)
	    {
	        var photonPlayers = WorldController.I.Player.SectorController.GetNearPhotonPlayers(WorldController.I.Player.transform.position, DistanceToSend);
            // Nothing is sent without a world, a player or a list of nearby players.
            if (photonPlayers == null)
                return;


		    var headers = encodedFrame.ObtainHeaders();
		    this._photonView.RPC_ToListOfPlayers("VoiceChat", photonPlayers, headers, encodedFrame.RawData);
		    // The headers are released only after the RPC call has used them.
		    encodedFrame.ReleaseHeaders();
	    }
	}

	public override bool IsLocal 
	{
		get { 
			return _photonView.isMine; 
		}
	}

	[RPC]
	private void VoiceChat(byte[] headers, byte[] rawData)
	{
		VoicePacketWrapper data = new VoicePacketWrapper(headers, rawData);
    	this.ReceiveAudioData (data);
	}

}
