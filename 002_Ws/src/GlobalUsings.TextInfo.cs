// TextInfo.Replace, TextInfo.List written in files that import only Ws.
global using TextInfo = Ws.TextInfo;
