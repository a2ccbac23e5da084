// Stand-in for the Tewr.Blazor.FileReader package: reads the files chosen in an <input type="file">.
export function count(element) {
    return element && element.files ? element.files.length : 0;
}

export function info(element, index) {
    const file = element.files[index];
    return { name: file.name, size: file.size, type: file.type, lastModified: file.lastModified };
}

export function content(element, index) {
    return element.files[index];
}
