using Data;
namespace BE
{
}
