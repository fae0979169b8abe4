// The start: builds the scene and runs the player loop on standard input and output.
// dotnet run --project play -- [Main|NewFantasyWorld|HK] [isTestPackage] [RealNameCtrl] [BaiBao]
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

Console.OutputEncoding = Encoding.UTF8;
Console.InputEncoding = Encoding.UTF8;
string scene = args.Length > 0 ? args[0] : "Main";
string save = Environment.GetEnvironmentVariable("GAME_SAVE_DIR") ?? "save";
Engine.Reset(Path.GetFullPath(save), scene);
GameScene.Load(scene, args.Skip(1).ToArray());
Host.Player.Run(Console.In, Console.Out);
