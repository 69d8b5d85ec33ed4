// TextureLoader.IconAgent... written in files that import only Ws.
global using TextureLoader = Ws.TextureLoader;
