// Stand-in for the JsonFx library: RequestRoom.cs imports its namespace and uses nothing from it.
namespace JsonFx.Json
{
}
