// Replacement for NGUI's UISlider: a progress bar the player can drag; it adds nothing the game uses.
public class UISlider : UIProgressBar { }
