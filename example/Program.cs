// The start: builds the scene and plays it from standard input, one frame a line (see README.md).
Survival.Example.Game game = new Survival.Example.Game();
for (string line; (line = System.Console.ReadLine()) != null;)
    game.Play(line);
