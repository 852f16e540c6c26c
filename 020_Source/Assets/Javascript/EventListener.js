// Injected into each slot game page once it has loaded (CustomWebClient.OnPageFinished): hands the game's messages to the
// lobby through the page's LobbyInterface bridge (LobbyInterface.cs), where CoreSlotInterface reads them.
//   "STATE:<name>"  -> onStateChange(name)     the game's state: BeforeSpin, Spinning, WinAnimations, ...
//   "WIN:<amount>"  -> onWin(amount)           a win, in credits
//   anything else   -> onDataReceived(message) "BET:<stake>", "BALANCE:<credit>", "AUTOPLAY:<true|false>", or a JSON object
// Messages that start with "!" are the lobby's own requests to the game (postMessage('!BALANCE:1','*')) and are left alone.
(function () {
    if (window.lobbyEventListener) {
        return;
    }
    window.lobbyEventListener = function (event) {
        var message = typeof event.data === "string" ? event.data : JSON.stringify(event.data);
        if (message.charAt(0) === "!") {
            return;
        }
        if (message.indexOf("STATE:") === 0) {
            LobbyInterface.onStateChange(message.substring(6));
        } else if (message.indexOf("WIN:") === 0) {
            LobbyInterface.onWin(message.substring(4));
        } else {
            LobbyInterface.onDataReceived(message);
        }
    };
    window.addEventListener("message", window.lobbyEventListener);
})();
