// Namespaces under Ws that many files write by their last name (WorkData.Work, ISceneInfo.BackKey...)
// while importing only Ws.
global using WorkData = Ws.WorkData;
global using ISceneInfo = Ws.ISceneInfo;
global using SceneControllerMessage = Ws.SceneControllerMessage;
global using LoadIndicator = Ws.LoadIndicator;
