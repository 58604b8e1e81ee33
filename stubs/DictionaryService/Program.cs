// Stand-in for the Dictionary service, which can't be had: serves the sys-params routes from memory.
using DictionaryService;
using Microsoft.AspNetCore.Builder;

var app = WebApplication.CreateBuilder(args).Build();
app.MapSysParams();
app.Run();
