/*
 * Lets a type load its state from an Item model read from JSON.
 */
using Galvinia.TraceNetCloud.Configurator.Models;

namespace Galvinia.TraceNetCloud.Configurator.Interfaces;

public interface IReadFromJsonItem
{
    void ReadFromJson(Item jsonItem);
}
