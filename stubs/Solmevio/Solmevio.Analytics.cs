/*
 * Stands in for the Solmevio.Analytics namespace, which three files import and none uses.
 */
namespace Solmevio.Analytics {
}
