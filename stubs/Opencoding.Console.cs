// Stand-in for the Opencoding in-game console plug-in: PhotonVoiceChat imports its namespace and
// uses nothing from it, so the namespace stands here empty.
namespace Opencoding.Console { }
