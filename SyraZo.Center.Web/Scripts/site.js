// The site's one script: loads the pages' JSON actions into tables with paging, sends forms to the Save… actions
// and buttons to the Delete… actions, and shows what came back.
var site = (function () {
    function pad(n) {
        return n < 10 ? '0' + n : '' + n;
    }

    // Display text of a value: MVC's "/Date(ms)/" as yyyy-MM-dd HH:mm:ss, booleans as 是 / 否.
    function text(value) {
        if (value === null || value === undefined) {
            return '';
        }
        var date = /^\/Date\((-?\d+)\)\/$/.exec(value);
        if (date) {
            var d = new Date(+date[1]);
            return d.getFullYear() + '-' + pad(d.getMonth() + 1) + '-' + pad(d.getDate()) + ' ' +
                pad(d.getHours()) + ':' + pad(d.getMinutes()) + ':' + pad(d.getSeconds());
        }
        if (value === true || value === false) {
            return value ? '是' : '否';
        }
        return String(value);
    }

    // JSON, the trees' object-literal text, or the "True" / "False" of an action returning bool.
    function parse(body) {
        if (body === 'True' || body === 'False') {
            return body === 'True';
        }
        try {
            return JSON.parse(body);
        } catch (e) {
            try {
                return new Function('return (' + body + ');')();
            } catch (e2) {
                return body;
            }
        }
    }

    function show(message) {
        var box = document.getElementById('message');
        if (box) {
            box.textContent = message;
        } else {
            alert(message);
        }
    }

    function request(method, url, params, done) {
        var pairs = [];
        for (var name in params || {}) {
            if (params[name] !== null && params[name] !== undefined) {
                pairs.push(encodeURIComponent(name) + '=' + encodeURIComponent(params[name]));
            }
        }
        var body = pairs.join('&');
        var xhr = new XMLHttpRequest();
        xhr.open(method, method === 'GET' && body ? url + '?' + body : url);
        xhr.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
        xhr.onload = function () {
            if (xhr.status !== 200) {
                show('出错了（' + xhr.status + '）');
            } else if (done) {
                done(parse(xhr.responseText));
            }
        };
        xhr.send(method === 'GET' ? null : body);
    }

    function get(url, params, done) {
        request('GET', url, params, done);
    }

    function post(url, params, done) {
        request('POST', url, params, done);
    }

    // A value by a dotted path, as "ID.Name" of a composite key.
    function field(row, path) {
        return path.split('.').reduce(function (o, key) { return o === null || o === undefined ? o : o[key]; }, row);
    }

    function button(label, click) {
        var b = document.createElement('button');
        b.type = 'button';
        b.textContent = label;
        b.onclick = click;
        return b;
    }

    // Fills a table: columns are [field or function(row), label]; buttons are [label, function(row)];
    // detail(row) may give {columns, rows, buttons} of a table shown under the row.
    function fill(table, columns, rows, buttons, detail) {
        table.innerHTML = '';
        var head = table.insertRow();
        columns.concat(buttons ? [[null, '操作']] : []).forEach(function (c) {
            var th = document.createElement('th');
            th.textContent = c[1];
            head.appendChild(th);
        });
        (rows || []).forEach(function (row) {
            var tr = table.insertRow();
            columns.forEach(function (c) {
                tr.insertCell().textContent = text(typeof c[0] === 'function' ? c[0](row) : field(row, c[0]));
            });
            if (buttons) {
                var cell = tr.insertCell();
                buttons.forEach(function (b) { cell.appendChild(button(b[0], function () { b[1](row); })); });
            }
            var sub = detail && detail(row);
            if (sub) {
                var inner = document.createElement('table');
                fill(inner, sub.columns, sub.rows, sub.buttons);
                var holder = table.insertRow().insertCell();
                holder.colSpan = columns.length + (buttons ? 1 : 0);
                holder.appendChild(inner);
            }
        });
        if (!rows || !rows.length) {
            table.insertRow().insertCell().textContent = '没有记录';
        }
    }

    // A table loaded from a JSON action. options: url, columns, buttons, detail as for fill; params() gives
    // the filters; pageSize pages by pageIndex / pageSize; rows(data) picks the rows (default data.Data or data).
    function grid(table, options) {
        var pageIndex = 1;
        function load(page) {
            pageIndex = page || pageIndex;
            var params = options.params ? options.params() : {};
            if (options.pageSize) {
                params.pageIndex = pageIndex;
                params.pageSize = options.pageSize;
            }
            get(options.url, params, function (data) {
                var rows = options.rows ? options.rows(data) : (data && data.Data !== undefined ? data.Data : data);
                fill(table, options.columns, rows, options.buttons, options.detail);
                if (options.pageSize && data && data.RecordCount !== undefined) {
                    var pages = Math.max(1, Math.ceil(data.RecordCount / options.pageSize));
                    var pager = table.insertRow().insertCell();
                    pager.colSpan = options.columns.length + 1;
                    var previous = button('上一页', function () { load(pageIndex - 1); });
                    previous.disabled = pageIndex <= 1;
                    var next = button('下一页', function () { load(pageIndex + 1); });
                    next.disabled = pageIndex >= pages;
                    pager.appendChild(previous);
                    pager.appendChild(document.createTextNode(' 第 ' + pageIndex + ' / ' + pages + ' 页，共 ' + data.RecordCount + ' 条 '));
                    pager.appendChild(next);
                }
            });
        }
        load(1);
        return { load: load };
    }

    // The form's named fields as action parameters; a checkbox gives true / false.
    function values(form) {
        var result = {};
        Array.prototype.forEach.call(form.elements, function (input) {
            if (input.name) {
                result[input.name] = input.type === 'checkbox' ? input.checked : input.value;
            }
        });
        return result;
    }

    // Puts a record's values into the form's named fields; no record empties them.
    function edit(form, record) {
        Array.prototype.forEach.call(form.elements, function (input) {
            if (input.name) {
                var value = record ? field(record, input.name) : null;
                if (input.type === 'checkbox') {
                    input.checked = !!value;
                } else {
                    input.value = text(value);
                }
            }
        });
    }

    // Sends the form to its Save… action; done(result) runs after the answer.
    function form(formElement, url, done) {
        formElement.onsubmit = function (e) {
            e.preventDefault();
            post(url, values(formElement), function (result) {
                show(result === true ? '保存成功' : '保存失败：' + text(result));
                if (done) {
                    done(result);
                }
            });
        };
    }

    // Calls a Delete… action once the user confirms, and runs done(result) after the answer.
    function remove(url, params, done) {
        if (!confirm('确定删除？')) {
            return;
        }
        post(url, params, function (result) {
            show(result === true ? '已删除' : '删除失败：' + text(result));
            if (done) {
                done(result);
            }
        });
    }

    // Fills a <datalist> with the choices.
    function choices(datalist, values) {
        datalist.innerHTML = '';
        values.forEach(function (value) {
            var option = document.createElement('option');
            option.value = value;
            datalist.appendChild(option);
        });
    }

    // A nested list of the flat {id, pId, name} nodes the tree actions give; a node with a url is a link,
    // the others call click(node).
    function tree(element, nodes, click) {
        function branch(parent, children) {
            var ul = document.createElement('ul');
            children.forEach(function (node) {
                var li = document.createElement('li');
                var label = document.createElement('a');
                label.textContent = node.name;
                label.href = node.url || '#';
                if (!node.url) {
                    label.onclick = function (e) { e.preventDefault(); click(node); };
                }
                li.appendChild(label);
                var sub = nodes.filter(function (n) { return String(n.pId) === String(node.id); });
                if (sub.length) {
                    li.appendChild(branch(node, sub));
                }
                ul.appendChild(li);
            });
            return ul;
        }
        element.innerHTML = '';
        element.appendChild(branch(null, nodes.filter(function (n) {
            return !nodes.some(function (p) { return String(p.id) === String(n.pId); });
        })));
    }

    return { text: text, show: show, get: get, post: post, fill: fill, grid: grid, values: values, edit: edit, form: form, remove: remove, choices: choices, tree: tree };
})();
