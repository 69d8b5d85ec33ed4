// 名前空間の外から呼ぶ SoundManager は Ws.SoundManager のこと.
global using SoundManager = Ws.SoundManager;
